using UnityEngine;

public class BossBulletShooter : MonoBehaviour
{
    public GameObject BulletPlaceholder;
    public GameObject BossBullet;

    //Activates the bullet holder so bullets appear on the mouth
    public void PrepBullet()
    {
        // Shows the loaded bullet until ShootBossBullet hides it and spawns the real pooled
        // bullet.
        BulletPlaceholder.SetActive(true);
    }

    //Deactivates Bullet holders and fires bullets
    public void ShootBossBullet()
    {
        BulletPlaceholder.SetActive(false);
        // The pooled bullet takes this shooter's position and rotation, so each bullet hole sets
        // its own firing direction.
        PoolManager.instance.ReuseObject(BossBullet, transform.position, transform.rotation);
    }
}
