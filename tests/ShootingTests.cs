/*
 * Checks the player's guns in a running scene: pooled bullets, fire rate, muzzle flash, hits and
 * rocket explosions, the triple gun's bursts, and how number keys build weapons into the hands or
 * onto hinges. Shots are counted from a sound effect's play count, and the active bullets are the
 * active children of the "Bullet Pool Folder" object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShootingTests : SceneTest
{
    static ShootingManager shooting => Player.Body.GetComponent<ShootingManager>();
    static List<Transform> ActiveBullets() =>
        GameObject.Find("Bullet Pool Folder").transform.Cast<Transform>().Where(b => b.gameObject.activeSelf).ToList();
    /// <summary>
    /// The tests read sound 4 for the starting gun, 6 after key 9 and 5 after key 0.
    /// </summary>
    static int Shots(int sound) => SoundManager.instance.SoundFX[sound].Source.playCount;

    [Fact]
    public void GunsFirePooledBulletsByRateWithAFlashAndTheBulletsFlyDownAndExpire()
    {
        // The first shot leaves two active bullets and shows the left gun's flash; 0.12 s later
        // the flash is off, the bullet is 2.4 units lower at 20 units per second, no second shot
        // has come, and one comes within 0.06 s more.
        RunUntil(() => Shots(4) == 1, 1);
        var bullets = ActiveBullets();
        Assert.Equal(2, bullets.Count);
        GameObject flash = shooting.LeftHand.GetComponentInChildren<GunParts>().FlashObject;
        Assert.True(flash.activeSelf);
        float y = bullets[0].position.y;
        Run(0.12f);
        Assert.False(flash.activeSelf);
        Assert.Equal(y - 20 * 0.12f, bullets[0].position.y, 3);
        Assert.Equal(1, Shots(4));
        Run(0.06f);
        Assert.Equal(2, Shots(4));
        RunUntil(() => !bullets[0].gameObject.activeSelf, 1.4f);
    }

    [Fact]
    public void ABulletHitDamagesTheEnemyAndRocketsExplode()
    {
        RunUntil(() => Shots(4) == 1, 1);
        Transform bullet = ActiveBullets()[0];
        // A pooled enemy placed 3 units below the bullet, in its path, must take one hit within
        // 0.3 s, with a hit particle within 1.3 units of it; after key 9, a rocket must deactivate
        // an enemy set to 5 max hits and leave an explosion particle.
        GameObject enemy = PoolManager.instance.ReuseObject(EnemieSpawner.instance.Enemies[0], bullet.position + Vector3.down * 3, Quaternion.identity);
        RunUntil(() => Private<int>(enemy.GetComponent<EnemyLife>(), "currentHits") == 1, 0.3f);
        Assert.True(Vector3.Distance(enemy.transform.position, GameObject.Find("BulletEnemyParticle(Clone)").transform.position) < 1.3f);

        Input.Press("9");
        RunUntil(() => Shots(6) == 1, 1);
        bullet = ActiveBullets()[0];
        enemy.transform.position = bullet.position + Vector3.down * 3;
        enemy.GetComponent<EnemyLife>().SetMaxHits(5);
        RunUntil(() => !enemy.activeSelf, 0.5f);
        Assert.NotNull(GameObject.Find("RocketExplosionParticle(Clone)"));
    }

    [Fact]
    public void TheTripleGunFiresThreeBulletsInBurstsWithReloadPauses()
    {
        // Over 150 frames, each frame in which the triple gun's sound count rose records the time
        // and the rounded bullet angles.
        Input.Press("0");
        var shotTimes = new List<float>();
        var angles = new HashSet<float>();
        for (int frame = 0; frame < 150; frame++)
        {
            int before = Shots(5);
            Host.Frame();
            if (Shots(5) == before) continue;
            shotTimes.Add(Time.time);
            angles.UnionWith(ActiveBullets().Select(b => Mathf.Round(b.rotation.eulerAngles.z)));
        }
        // eulerAngles reports angles in 0 to 360, so 345 is -15 degrees and the three bullets
        // spread at -15, 0 and 15.
        Assert.Equal(new[] { 0f, 15f, 345f }, angles.OrderBy(z => z).ToArray());
        // shots come at the fire rate within a burst of 1 s, and a reload of 0.5 s parts the bursts
        var gaps = shotTimes.Zip(shotTimes.Skip(1), (a, b) => b - a).ToList();
        Assert.All(gaps, gap => Assert.True(System.Math.Abs(gap - 0.26f) < 0.01f || gap >= 0.5f));
        Assert.Contains(gaps, gap => gap >= 0.5f);
        // Counts shots since the last gap of 0.5 s or more; at 0.26 s apart, shots at 0, 0.26,
        // 0.52 and 0.78 s fit in a 1 s burst, so no burst may exceed four.
        int shotsInBurst = 1;
        foreach (float gap in gaps)
        {
            shotsInBurst = gap < 0.5f ? shotsInBurst + 1 : 1;
            Assert.True(shotsInBurst <= 4);
        }
    }

    [Fact]
    public void KeysBuildTheWeaponsGunsIntoTheHandsOrOnHinges()
    {
        Run(0.1f);
        // Key 9 builds the rocket launcher: damage 5, rockets on, a RocketLauncher in the left
        // hand and the right gun flipped by a y scale of -1.
        Input.Press("9");
        Host.Frame();
        Assert.Equal(5, ShootingManager.bulletDamage);
        Assert.True(BulletParticles.rockets);
        GunParts left = shooting.LeftHand.GetComponentInChildren<GunParts>();
        GunParts right = shooting.RightHand.GetComponentInChildren<GunParts>();
        Assert.StartsWith("RocketLauncher", left.name);
        Assert.Equal(-1, right.transform.localScale.y);

        // Two frames pass after key 0; then no gun is in the left hand, damage is 2, and the
        // two-handed gun hangs on two HingeJoint2D, the first joined to the left hand with its
        // anchor at LeftHandle, the second to the right hand.
        Input.Press("0");
        Host.Frame();
        Host.Frame();
        Assert.Null(shooting.LeftHand.GetComponentInChildren<GunParts>());
        Assert.Equal(2, ShootingManager.bulletDamage);
        Assert.False(BulletParticles.rockets);
        GunParts twoHanded = Object.FindObjectOfType<GunParts>();
        HingeJoint2D[] hinges = twoHanded.GetComponents<HingeJoint2D>();
        Assert.Same(shooting.LeftHand.GetComponent<Rigidbody2D>(), hinges[0].connectedBody);
        Assert.Same(shooting.RightHand.GetComponent<Rigidbody2D>(), hinges[1].connectedBody);
        Assert.Equal((Vector2)twoHanded.LeftHandle.transform.localPosition, hinges[0].anchor);
        // the hinges keep the gun's handles on the hands as the player rises
        float height = Player.Body.transform.position.y;
        Run(0.5f);
        Assert.True(Player.Body.transform.position.y > height + 1);
        // Comparing the sum of the handle positions with the sum of the hand positions checks that
        // their midpoints match after the blob rises more than 1 unit.
        Vector2 handles = twoHanded.LeftHandle.transform.position + twoHanded.RightHandle.transform.position;
        Assert.True(Vector2.Distance(shooting.LeftHand.transform.position + shooting.RightHand.transform.position, handles) < 0.01f);

        Input.Press("8");
        Host.Frame();
        Host.Frame();
        // Unity's == reports a destroyed object as null, so key 8 must destroy the two-handed gun
        // and put a pistol in the left hand with damage 1.
        Assert.True(twoHanded == null);
        Assert.StartsWith("Pistol", shooting.LeftHand.GetComponentInChildren<GunParts>().name);
        Assert.Equal(1, ShootingManager.bulletDamage);
    }
}
