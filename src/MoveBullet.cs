/*
 * Moves a pooled bullet down its own local axis at 20 units per second and deactivates it after
 * ShootingManager.bulletLifeLength seconds, restarting that timer on every enable.
 */
using UnityEngine;
using System.Collections;

public class MoveBullet : MonoBehaviour {
    private float inverseMoveTime;
    private float randomX;
    private Vector3 end;
    private WaitForSeconds BulletLife;

    void OnEnable()
    {
        BulletLife = new WaitForSeconds(ShootingManager.bulletLifeLength);

        StopCoroutine(LimitBulletLife());
        StartCoroutine(LimitBulletLife());
    }
    

    // Update is called once per frame
    void Update () {
        // Translate works in self space by default, so the bullet travels along its own rotated
        // down direction.
        transform.Translate(Vector3.down * Time.deltaTime * 20f);
	}

    IEnumerator LimitBulletLife()
    {
        yield return BulletLife;
        gameObject.SetActive(false);
    }
}
