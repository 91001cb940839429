using UnityEngine;

public class RocketExplosion : MonoBehaviour
{
    //When collider is active damages hit enemies
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Layer 19 alone is not enough; the target must also have an EnemyLife.
        if (other.gameObject.layer == 19 && other.gameObject.GetComponent<EnemyLife>())
            other.gameObject.GetComponent<EnemyLife>().takeDamage();
    }
}
