/*
 * Base for pooled objects: Destroy only deactivates, and OnObjectReuse is an empty hook for
 * subclasses.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour {
    public virtual void OnObjectReuse()
    {

    }

    protected void Destroy()
    {
        gameObject.SetActive(false);
    }
}
