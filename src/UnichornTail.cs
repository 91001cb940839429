using UnityEngine;

public class UnichornTail : MonoBehaviour
{
    public int order;

    //Too many issues with prefabs to make this work besides making this very simple dynamic code. Order set manually depending on UnichornTail depth
    void Start()
    {
        TrailRenderer trail = GetComponent<TrailRenderer>();
        // The trail shares its parent sprite's sorting layer; order is set by hand per tail depth.
        trail.sortingLayerID = transform.parent.GetComponent<SpriteRenderer>().sortingLayerID;
        trail.sortingOrder = order;
    }
}
