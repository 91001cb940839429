/*
 * Plays the game scene forward with Run, RunUntil and single Host.Frame calls, then checks what
 * enemies do: spawning with hinged arms, the boss stage, hits and kills, recycling below the view,
 * the jellyfish latch and the boss volley. Enemies are placed by taking them from PoolManager's
 * pool, and sounds are checked by counting Play calls on SoundManager's sources. The checks lean
 * on the stub engine, where Time.deltaTime is a fixed 0.02 and a hinged body is moved onto its
 * anchor in the same physics step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    static EnemieSpawner spawner => EnemieSpawner.instance;

    static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        return PoolManager.instance.ReuseObject(prefab, position, Quaternion.identity);
    }

    /// <summary>
    /// Counts Play calls rather than reading isPlaying, since the stub AudioSource never sets
    /// isPlaying back to false.
    /// </summary>
    static int Played(int sound) => SoundManager.instance.SoundFX[sound].Source.playCount;

    [Fact]
    public void EnemiesComeWithArmsAndABossFollowsTheChunksUntilItFallsToTheShots()
    {
        NoSpikes();
        // Touch in the physics step skips ignored layer pairs in either order, so enemy bullets
        // never reach colliders on the BodiesWForce layer during this long run.
        Physics2D.IgnoreLayerCollision(GameScene.EnemyBullets, GameScene.BodiesWForce);
        RunUntil(() => spawner.ActiveEnemies.Count > 0, 3);
        EnemyLife enemy = spawner.ActiveEnemies[0].GetComponent<EnemyLife>();
        // ViewportToWorldPoint(zero) is the bottom-left corner of the view; with the camera at y 0
        // and orthographicSize 5 its y is -5, so the first enemy must start below that.
        Assert.True(enemy.transform.position.y < Camera.main.ViewportToWorldPoint(Vector3.zero).y);
        Assert.Equal(enemy.transform.position + new Vector3(-2.4f, 0, 0), enemy.lArm.transform.position);
        Assert.Same(enemy.GetComponent<Rigidbody2D>(), enemy.rArm.GetComponent<HingeJoint2D>().connectedBody);
        // the arms go along with the body
        Vector3 from = enemy.transform.position;
        // Over 0.3 seconds the body must move more than one unit while the right arm stays within
        // 0.01 of its 2.4 offset; the stub's hinge rule moves the arm by its anchor gap in the
        // same step, so no lag builds up.
        Run(0.3f);
        Assert.True(Vector3.Distance(from, enemy.transform.position) > 1);
        Assert.True(Vector3.Distance(enemy.transform.position + new Vector3(2.4f, 0, 0), enemy.rArm.transform.position) < 0.01f);

        Grid grid = Grid.instance;
        grid.generateDistance = 1000;
        RunUntil(() => PathGenerator.bossMode);
        Assert.Equal(3 * grid.chunkRows, grid.gridSizeY);
        RunUntil(() => spawner.ActiveEnemies.Any(e => e.GetComponent<EnemyLife>().isBoss));
        EnemyLife boss = spawner.ActiveEnemies.Single(e => e.GetComponent<EnemyLife>().isBoss).GetComponent<EnemyLife>();
        // bossRoomBottom is the grid's height in world units: with chunkRows 10 and nodeSize 2 it
        // would be 3 * 10 * 2 = 60.
        Assert.Equal(3 * grid.chunkRows * grid.nodeSize, PathGenerator.bossRoomBottom);
        // an enemy's spawn plays sound 2
        int spawned = Played(2);
        grid.generateDistance = 80;
        Run(2.5f);
        Assert.Equal(spawned, Played(2));

        RunUntil(() => !boss.gameObject.activeSelf, 120);
        Assert.InRange(Camera.main.WorldToViewportPoint(Player.Body.transform.position).y, 0.7f, 1);
        Assert.False(PathGenerator.bossMode);
        Assert.Equal(150, spawner.bossHits);
        Assert.Equal(new Vector2(0, 40), Player.BodiesWForce[0].GetComponent<ConstantForce2D>().force);
        Run(2.1f);
        Assert.True(Played(2) > spawned);
    }

    [Fact]
    public void HitsTakeTheGunsDamageKnockBackFlashAndTheLastKillsOnce()
    {
        Run(0.1f);
        Player.Body.GetComponent<ShootingManager>().SetGun(2);
        GameObject enemy = Spawn(spawner.Enemies[0], new Vector3(10, 40, 0));
        EnemyLife life = enemy.GetComponent<EnemyLife>();
        Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
        // Made dynamic so the knock-back can show in the velocity; the stub's AddForce and
        // AddTorque return at once for a kinematic body.
        body.isKinematic = false;
        Color original = enemy.GetComponent<SpriteRenderer>().color;

        life.takeDamage();
        Assert.True(body.velocity.y < 0);
        Assert.Equal(Color.black, enemy.GetComponent<SpriteRenderer>().color);
        Run(0.35f);
        Assert.Equal(original, enemy.GetComponent<SpriteRenderer>().color);

        // an enemy with one arm lets it go when it dies
        GameObject arm = Spawn(life.Arm, enemy.transform.position);
        life.AddArms(null, arm);
        Vector3 position = enemy.transform.position;
        int explosions = Played(0);
        // Three more hits, four in all with gun 2, kill the enemy; its arm's hinge must then have
        // no connected body, leaving the arm free.
        for (int i = 0; i < 3; i++) life.takeDamage();
        Assert.Null(arm.GetComponent<HingeJoint2D>().connectedBody);
        Assert.Equal(10, PointsCounter.pointsCollected);
        Assert.False(enemy.activeSelf);
        Assert.Equal(explosions + 1, Played(0));
        Assert.Equal("10", GameObject.Find("KillPointsTxt(Clone)").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(position, GameObject.Find("EnemyExplosionParticle(Clone)").transform.position);
        // the view follows the player's height only, so a shake shows in its x
        Host.Frame();
        Assert.NotEqual(0, Camera.main.transform.position.x);
        life.takeDamage();
        Assert.Equal(10, PointsCounter.pointsCollected);
        Run(1.1f);
        Assert.Null(GameObject.Find("KillPointsTxt(Clone)"));
        Assert.Equal(0, Camera.main.transform.position.x, 4);
    }

    [Fact]
    public void EnemiesFarBelowTheViewAreRecycledAndSpeedUpEachSecond()
    {
        Run(0.1f);
        // bottom is the view's lower edge in world space; low ends up 31 units below it (20 at
        // spawn plus the 11 moved) and high only 5.
        float bottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        GameObject low = Spawn(spawner.Enemies[0], new Vector3(0, bottom - 20, 0));
        GameObject high = Spawn(spawner.Enemies[0], new Vector3(0, bottom - 5, 0));
        spawner.ActiveEnemies.Add(low);
        low.transform.position += new Vector3(0, -11, 0);
        float start = Private<float>(high.GetComponent<Unit>(), "speed");
        Run(0.3f);
        Assert.False(low.activeSelf);
        Assert.DoesNotContain(low, spawner.ActiveEnemies);
        Assert.True(high.activeSelf);
        // Two more seconds must raise Unit's private speed by exactly 4 from its value at the
        // start.
        Run(2);
        Assert.Equal(start + 4, Private<float>(high.GetComponent<Unit>(), "speed"));
    }

    // A jellyfish held still at a distance from the player with its tentacle on the player's arm
    static GameObject Latch(float distance)
    {
        GameObject jelly = Spawn(spawner.Enemies[0], Player.Body.transform.position + new Vector3(0, distance, 0));
        // The tentacle child is put on the player's first left arm, and one frame lets the scene
        // react to that overlap.
        jelly.transform.Find("Tentacle").position = Player.LeftArm[0].transform.position;
        Host.Frame();
        return jelly;
    }

    [Fact]
    public void JellyfishSpinsNearThePlayerLatchesOnBlowsUpAndExplodes()
    {
        Run(0.5f);
        GameObject spinner = Spawn(spawner.Enemies[0], Player.Body.transform.position + new Vector3(0, -20, 0));
        spinner.GetComponent<Unit>().Follow();
        RunUntil(() => spinner.GetComponent<Rigidbody2D>().angularVelocity != 0, 3);
        Assert.True(Vector3.Distance(spinner.transform.position, Player.Body.transform.position) <= 9);

        GameObject jelly = Latch(5);
        DistanceJoint2D joint = jelly.transform.Find("Tentacle").GetComponent<DistanceJoint2D>();
        Assert.Same(Player.LeftArm[0].GetComponent<Rigidbody2D>(), joint.connectedBody);
        Assert.True(jelly.GetComponent<Unit>().disableFollow);
        CircleEnemyAttack attack = jelly.GetComponent<CircleEnemyAttack>();
        Assert.Same(attack.AttackFace, attack.Face.sprite);
        Run(0.5f);
        Assert.InRange(jelly.transform.localScale.x, 0.9f, 1.1f);
        RunUntil(() => !jelly.activeSelf, 0.6f);
    }

    [Fact]
    public void LatchedJellyfishLetsGoPastSevenUnits()
    {
        Run(0.5f);
        GameObject jelly = Latch(6.5f);
        Transform tentacle = jelly.transform.Find("Tentacle");
        Assert.NotNull(tentacle.GetComponent<DistanceJoint2D>());
        // The target is first set away from Player, so the final check shows that the release
        // reset it.
        jelly.GetComponent<Unit>().PathfindingTarget = Unit.Target.BottomScreen;
        // Each frame the jelly is put back 7.5 units above the player, past the 7-unit limit; 28
        // frames at Time.deltaTime 0.02 give 0.56 seconds of game time for the release.
        for (int i = 0; i < 28; i++)
        {
            jelly.transform.position = Player.Body.transform.position + new Vector3(0, 7.5f, 0);
            Host.Frame();
        }
        Assert.Null(tentacle.GetComponent<DistanceJoint2D>());
        Assert.False(jelly.GetComponent<Unit>().disableFollow);
        Assert.Equal(Unit.Target.Player, jelly.GetComponent<Unit>().PathfindingTarget);
    }

    [Fact]
    public void BossApproachesReloadsFiresUpAtThePlayerAndDissolvesWithDamage()
    {
        NoSpikes();
        RunUntil(() => Camera.main.WorldToViewportPoint(Player.Body.transform.position).y > 0.8f, 10);
        GameObject boss = Spawn(spawner.Boss, new Vector3(0, 0, 0));
        boss.GetComponent<EnemyLife>().SetMaxHits(100);
        // each frame the boss goes its speed's step straight toward the point above
        Vector3 at = boss.transform.position;
        Host.Frame();
        Assert.Equal(1.5f, Vector3.Distance(at, boss.transform.position), 3);
        Animator animator = boss.GetComponent<Animator>();
        var shooters = boss.GetComponentsInChildren<BossBulletShooter>();
        RunUntil(() => animator.GetBool("attackmode"), 3);
        Assert.All(shooters, s => Assert.False(s.BulletPlaceholder.activeSelf));
        RunUntil(() => shooters.All(s => s.BulletPlaceholder.activeSelf), 0.3f);
        int shots = Played(10);
        // When attackmode turns off, sound 10 must have played exactly once for the whole volley.
        RunUntil(() => !animator.GetBool("attackmode"), 0.4f);
        Assert.Equal(shots + 1, Played(10));
        Assert.All(shooters, s => Assert.False(s.BulletPlaceholder.activeSelf));
        // For each shooter, Single picks the one active bullet in the BossBullet pool within 0.5
        // units of it and throws if there is none or more than one, so bullets[i] belongs to
        // shooters[i].
        var bullets = shooters.Select(s => GameObject.Find("BossBullet pool").transform.Cast<Transform>()
            .Single(b => b.gameObject.activeSelf && Vector3.Distance(b.position, s.transform.position) < 0.5f)).ToList();
        Vector3[] from = bullets.Select(b => b.position).ToArray();
        Host.Frame();
        for (int i = 0; i < bullets.Count; i++)
            Assert.True(Vector3.Distance(from[i] + shooters[i].transform.up * 1.2f, bullets[i].position) < 0.01f);
        // the volley flies up into the player riding above the boss
        Assert.True(Player.Body.transform.position.y > boss.transform.position.y);
        int lives = PlayerDeath.instance.lives;
        RunUntil(() => PlayerDeath.instance.lives == lives - 1, 1);
        Run(4);
        Assert.All(bullets, b => Assert.False(b.gameObject.activeSelf));

        BossShader shader = boss.GetComponent<BossShader>();
        float dissolve = shader.dissolve;
        // With SetMaxHits(100), ten hits are a tenth of the maximum, and dissolve must rise by
        // 0.1, to three decimal places.
        for (int i = 0; i < 10; i++) boss.GetComponent<EnemyLife>().takeDamage();
        Assert.Equal(dissolve + 0.1f, shader.dissolve, 3);
        Host.Frame();
        // In the stub the first read of material copies sharedMaterial with its floats, so the
        // dissolve value is seen whether or not the renderer had already made its own copy.
        Assert.Equal(shader.dissolve, boss.GetComponent<Renderer>().material.GetFloat("_DissolveAmount"));
    }
}
