/*
 * Controls a chasing enemy that stops and spins when within 9 units of the player and resumes
 * following when it drifts back out. BlowUp, triggered on attachment, shakes it, swaps its face
 * and swells it before it explodes through EnemyLife. Both the spinning and the distance switching
 * are skipped while Unit.disableFollow is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleEnemyAttack : MonoBehaviour
{
    Rigidbody2D rb2D;
    bool spin;
    bool shake;

    Coroutine dCheck;

    Unit unitScript;

    float distance;
    float threshold;
    float shakeAmplitude;
    WaitForSeconds cycleTime;

    public Sprite DefaultFace;
    public Sprite AttackFace;
    public SpriteRenderer Face;

    private void OnEnable()
    {
        unitScript = GetComponent<Unit>();
        rb2D = GetComponent<Rigidbody2D>();
        dCheck = StartCoroutine(distanceCheck());
        cycleTime = new WaitForSeconds(0.1F);
        threshold = 9F;
        transform.localScale = Vector3.one * 0.4F;
        spin = false;
        shake = false;
        shakeAmplitude = 0.25F;
        Face.sprite = DefaultFace;
    }

    //Spins while near the player and shakes once about to explode
    private void FixedUpdate()
    {
        if (spin && !unitScript.disableFollow) rb2D.AddTorque(80, ForceMode2D.Impulse);
        if (shake)
        {
            Vector2 vibrate = Random.insideUnitCircle * shakeAmplitude;
            // Each physics step offsets the body by a random vector up to 0.25 long from where it
            // is now, so the jitter accumulates instead of centring on a fixed spot.
            rb2D.MovePosition(new Vector3(transform.position.x + vibrate.x, transform.position.y + vibrate.y, transform.position.z));
        }

    }

    //Switches between following and spinning depending on the distance to the player
    IEnumerator distanceCheck()
    {
        while (true)
        {
            distance = Vector3.Distance(transform.position, Player.Body.transform.position);
            if (distance <= threshold && !unitScript.disableFollow)
            {
                unitScript.StopFollow();
                spin = true;
            }
            else if (distance >= threshold && spin && !unitScript.disableFollow)
            {
                unitScript.Follow();
                spin = false;
            }
            yield return cycleTime;
        }
    }
    
    //Jellyfish explodes once it attaches to somethingg
    public void BlowUp()
    {
        shake = true;
        Face.sprite = AttackFace;
        StartCoroutine(ScaleOverTime(1F, 1.2F));
    }

    IEnumerator ScaleOverTime(float time, float targetScale)
    {
        Vector3 originalScale = transform.localScale;
        // targetScale is added, not used as the end size: from the 0.4 set in OnEnable the enemy
        // grows toward 1.6 over one second. The last t applied is the value before the final
        // increment, so it can stop just short of that.
        Vector3 destinationScale = originalScale + (Vector3.one * targetScale);

        float currentTime = 0.0f;

        do
        {
            transform.localScale = Vector3.Lerp(originalScale, destinationScale, currentTime / time);
            currentTime += Time.deltaTime;
            yield return null;
        }
        while (currentTime <= time);

        GetComponent<EnemyLife>().Explode();
    }

    private void OnDisable()
    {
        StopCoroutine(dCheck);
    }
}
