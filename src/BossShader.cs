/*
 * Feeds the public dissolve value, clamped to 0–1 each frame, into this renderer's own material
 * under _DissolveAmount; OnEnable resets it to 0 so a reused boss starts undissolved.
 */
using UnityEngine;

public class BossShader : MonoBehaviour
{
    Material mat;
    int dissolveAmountID;
    public float dissolve;

    private void OnEnable()
    {
        dissolve = 0;
        dissolveAmountID = Shader.PropertyToID("_DissolveAmount");
        mat = GetComponent<Renderer>().material;
        mat.SetFloat(dissolveAmountID, dissolve);
    }

    private void Update()
    {
        dissolve = Mathf.Clamp(dissolve, 0, 1);

        if (mat.HasProperty(dissolveAmountID))
            mat.SetFloat(dissolveAmountID, dissolve);
    }
}
