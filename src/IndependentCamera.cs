using UnityEngine;

//Moves the view up at its own pace while the run is on; ShakeScreen jitters it for a moment
public class IndependentCamera : MonoBehaviour
{
    public float speed = 5f;
    public float shakeTime = 0.2f;
    public float shakeAmount = 0.5f;

    private float shakeEnd;
    private Vector3 shakeOffset;

    void Update()
    {
        transform.position -= shakeOffset;
        if (GameStates.GameStarted)
        {
            transform.position += Vector3.up * speed * Time.deltaTime;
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
