using UnityEngine;

//The bullet's hit: damages an enemy it hits and shows the hit's particle, then the bullet goes off
public class BulletParticles : MonoBehaviour
{
    public static bool rockets;

    private void OnTriggerEnter2D(Collider2D other)
    {
        ShootingManager shooting = Player.Body.GetComponent<ShootingManager>();
        EnemyLife enemy = other.gameObject.GetComponent<EnemyLife>();
        GameObject particle = shooting.BulletGroundParticle;

        if (rockets)
        {
            // The explosion's RocketExplosion does the damage
            particle = shooting.RocketExplosionParticle;
        }
        else if (enemy != null)
        {
            enemy.takeDamage();
            particle = shooting.BulletEnemyParticle;
        }

        PoolManager.instance.ReuseObject(particle, transform.position, Quaternion.identity);
        gameObject.SetActive(false);
    }
}
