/*
 * Moves a bullet along its local up axis at 60 units per second through MovePosition and
 * deactivates it after 4 seconds. Hitting layer 13 switches its collider off, which OnEnable
 * switches back on for the next reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBulletLogic : MonoBehaviour
{
    Rigidbody2D rb2;

    private void OnEnable()
    {
        GetComponent<PolygonCollider2D>().enabled = true;
        rb2 = GetComponent<Rigidbody2D>();
        StartCoroutine(WaitToDisable());
    }

    IEnumerator WaitToDisable()
    {
        yield return new WaitForSeconds(4);
        gameObject.SetActive(false);
    }

    //Moves the bullet forward
    void FixedUpdate()
    {
        rb2.MovePosition(transform.position + transform.up * Time.deltaTime * 60);
    }

    //Disables collider when hitting something else
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == 13)
            GetComponent<PolygonCollider2D>().enabled = false;
    }
}
