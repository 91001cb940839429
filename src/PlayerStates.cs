/*
 * Drives two shader effects on the player's material: a dissolve amount that is clamped and pushed
 * every frame, and a timed edge flash that runs as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStates : MonoBehaviour
{
    private Color color;
    private Material mat;
    public static int dissolveAmountID;
    private Color original;

    public static bool isDashing = false;

    private float dissolve;
    private Coroutine FlashRoutine;
    private WaitForSeconds FlashTime;

    void Start()
    {
        dissolveAmountID = Shader.PropertyToID("_DissolveAmount");
        // The getter only works when being attached to the player NOT the costumes !!
        mat = Player.Body.transform.parent.GetComponent<Renderer>().material;
        FlashTime = new WaitForSeconds(0.3f);
    }

    public void setDissolve(float _dissolve)
    {
        dissolve = _dissolve;
    }

    void Update()
    {
        // Clamped every frame, e.g. setDissolve(1.7) is applied as 1 and -0.2 as 0.
        dissolve = Mathf.Clamp(dissolve, 0, 1);
        if (mat.HasProperty(dissolveAmountID))
        {
            mat.SetFloat(dissolveAmountID, dissolve);
        }
    }

    #region Flashing color for a few times
    public void StartFlash()
    {
        FlashRoutine = StartCoroutine(FlashColor());
    }

    /// <summary>
    /// Expects StartFlash to have run so that FlashRoutine holds a coroutine.
    /// </summary>
    public void StopFlash()
    {
        StopCoroutine(FlashRoutine);
    }


    /// <summary>
    /// Four on-off cycles with 0.3 s per phase, 2.4 seconds in all; the single cached
    /// WaitForSeconds is reused for every wait.
    /// </summary>
    IEnumerator FlashColor()
    {
        for (int i = 0; i < 4; i++)
        {
            mat.SetFloat("_OuterEdgeThickness", 1);
            yield return FlashTime;
            mat.SetFloat("_OuterEdgeThickness", 0);
            yield return FlashTime;
        }
    }
    #endregion
    
}
