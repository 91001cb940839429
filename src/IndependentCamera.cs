using UnityEngine;

//Follows the player's height while the run is on and never moves down, so the player rides in the
//upper part of the view; ShakeScreen jitters it for a moment
public class IndependentCamera : MonoBehaviour
{
    //Where in the view's height the player rides, 0 at the bottom and 1 at the top
    public float playerViewHeight = 0.85f;
    public float shakeTime = 0.2f;
    public float shakeAmount = 0.5f;

    private float shakeEnd;
    private Vector3 shakeOffset;

    void Update()
    {
        transform.position -= shakeOffset;
        if (GameStates.GameStarted)
        {
            float rise = Player.Body.transform.position.y - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, playerViewHeight, 0)).y;
            if (rise > 0)
            {
                transform.position += Vector3.up * rise;
            }
        }

        shakeOffset = Vector3.zero;
        if (Time.time < shakeEnd)
        {
            shakeOffset = Random.insideUnitCircle * shakeAmount;
        }
        transform.position += shakeOffset;
    }

    public void ShakeScreen()
    {
        shakeEnd = Time.time + shakeTime;
    }
}
