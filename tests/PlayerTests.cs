/*
 * Checks the player blob in a running scene: the upward force and the arrow, swipe and jump
 * controls, the release of its parts when the run starts, costume keys, spike deaths and lives,
 * pickups and the overdrive meter. Input is queued through Input.Press and Input.AddTouch, then
 * Host.Frame or Run advances time so the scene's scripts read it. The play count of SoundFX[7] is
 * read as the number of pushes, and private fields are read by name through Private.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    static Rigidbody2D BodyRb => Player.Body.GetComponent<Rigidbody2D>();
    static int Pushes => SoundManager.instance.SoundFX[7].Source.playCount;

    [Fact]
    public void TheBlobRisesArrowsPushItAndJumpDashes()
    {
        NoSpikes();
        Run(0.2f);
        PlayerControls controls = Player.Body.GetComponent<PlayerControls>();
        // Every force-driven part gets an upward ConstantForce2D of 30, and IncreasePlayerSpeed
        // raises it to 40 at once, with no frame in between.
        Assert.All(Player.BodiesWForce, b => Assert.Equal(new Vector2(0, 30), b.GetComponent<ConstantForce2D>().force));
        Assert.True(BodyRb.velocity.y > 0);
        controls.IncreasePlayerSpeed();
        Assert.All(Player.BodiesWForce, b => Assert.Equal(new Vector2(0, 40), b.GetComponent<ConstantForce2D>().force));

        float x = Player.Body.transform.position.x;
        // Holding right for 0.3 s must move the body over 0.5 units and give every part rightward
        // velocity; pressing left then plays the push sound a second time within 0.02 s.
        Input.Press("RightArrow");
        Run(0.3f);
        Assert.True(Player.Body.transform.position.x > x + 0.5f);
        Assert.All(Player.BodiesWForce, b => Assert.True(b.GetComponent<Rigidbody2D>().velocity.x > 0));
        Input.Press("LeftArrow");
        Run(0.02f);
        Assert.Equal(2, Pushes);

        // Key 1 puts on a costume whose Eyes animator mirrors the body's IsDashing: Jump sets it
        // to 2 for one frame and the next frame returns it to 0, while shootButtonDown and
        // shootButtonUp set and clear it without a frame.
        Input.Press("1");
        Host.Frame();
        Animator costume = Player.instance.transform.FindDeepChild("Eyes").GetComponent<Animator>();
        Input.Press("Jump");
        Host.Frame();
        Assert.Equal(2, Player.Animator.GetFloat("IsDashing"));
        Assert.Equal(2, costume.GetFloat("IsDashing"));
        Host.Frame();
        Assert.Equal(0, costume.GetFloat("IsDashing"));
        controls.shootButtonDown();
        Assert.Equal(2, Player.Animator.GetFloat("IsDashing"));
        controls.shootButtonUp();
        Assert.Equal(0, costume.GetFloat("IsDashing"));
    }

    /// <summary>
    /// Simulates one swipe at (100, 100): the fingers begin in the first frame, frames - 1 further
    /// frames carry a Moved or Stationary touch, and a last frame ends every finger at the start
    /// plus move; Swipe(move, 3) thus runs four frames: begin, two held, end.
    /// </summary>
    static void Swipe(Vector2 move, int frames = 1, int fingers = 1, bool moved = false)
    {
        for (int f = 0; f < fingers; f++) Input.AddTouch(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Began });
        Host.Frame();
        for (int i = 1; i < frames; i++)
        {
            Input.AddTouch(new Touch { position = new Vector2(100, 100), phase = moved ? TouchPhase.Moved : TouchPhase.Stationary });
            Host.Frame();
        }
        for (int f = 0; f < fingers; f++) Input.AddTouch(new Touch { position = new Vector2(100, 100) + move, phase = TouchPhase.Ended });
        Host.Frame();
    }

    [Fact]
    public void OnlyShortQuickSidewaysSingleFingerSwipesPushWhenSwipesAreOn()
    {
        NoSpikes();
        Run(0.1f);
        // With button controls on, a swipe does nothing. Once swipes are on, a slow 8-frame swipe,
        // a 20-unit one, a mostly vertical one and a two-finger one are all rejected, and only the
        // final quick, 100-unit, mostly sideways single-finger swipe pushes, to the left.
        Swipe(new Vector2(100, 0));
        Assert.Equal(0, Pushes);
        PlayerControls.useButtonControls = false;
        Swipe(new Vector2(100, 0), 8);
        Swipe(new Vector2(20, 0));
        Swipe(new Vector2(40, 100));
        Swipe(new Vector2(100, 0), 1, 2);
        Assert.Equal(0, Pushes);
        float x = Player.Body.transform.position.x;
        Swipe(new Vector2(-100, 10), 3, 1, true);
        Assert.Equal(1, Pushes);
        Run(0.2f);
        Assert.True(Player.Body.transform.position.x < x - 0.3f);
    }

    [Fact]
    public void TheRunFreesThePartsAndKickBackPullsThemTowardTheTopAtThePlayersX()
    {
        NoSpikes();
        var parts = Player.instance.GetComponentsInChildren<Rigidbody2D>();
        // Before the run starts every part is kinematic; moving the blob 5 units right and running
        // one frame must start the game and make every part dynamic.
        Assert.All(parts, rb => Assert.True(rb.isKinematic));
        Player.instance.transform.position += new Vector3(5, 0, 0);
        Host.Frame();
        Assert.True(GameStates.GameStarted);
        Assert.All(parts, rb => Assert.False(rb.isKinematic));
        // with the upward force off, the push alone moves the parts from rest
        foreach (GameObject part in Player.BodiesWForce)
        {
            part.GetComponent<ConstantForce2D>().enabled = false;
            part.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
        Run(0.04f);
        Assert.All(Player.BodiesWForce, b => Assert.True(b.GetComponent<Rigidbody2D>().velocity.y > 0));
        // a part left of the player, though right of the view's middle, is pulled right toward the player's x
        GameObject left = Player.BodiesWForce[4];
        Assert.True(left.transform.position.x < Player.Body.transform.position.x && left.transform.position.x > Camera.main.transform.position.x);
        Assert.True(left.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void CostumeKeysHideTheOldPartsAndShowTheNewOnesByName()
    {
        Run(0.1f);
        Transform blob = Player.instance.transform;
        Input.Press("3");
        Host.Frame();
        Assert.True(blob.FindDeepChild("Horn").gameObject.activeInHierarchy);
        Input.Press("5");
        Host.Frame();
        Assert.False(blob.FindDeepChild("Horn").gameObject.activeSelf);
        Assert.True(blob.FindDeepChild("Glasses").gameObject.activeInHierarchy);
        Assert.True(blob.FindDeepChild("Eyes").gameObject.activeInHierarchy);
        PlayerAnimations.instance.PlayerIsDashing();
        Assert.Equal(2, blob.FindDeepChild("Glasses").GetComponent<Animator>().GetFloat("IsDashing"));
        Input.Press("2");
        Host.Frame();
        Assert.False(blob.FindDeepChild("Glasses").gameObject.activeSelf);
        Assert.False(blob.FindDeepChild("Eyes").gameObject.activeSelf);
        Assert.True(blob.FindDeepChild("Hat").gameObject.activeSelf);
    }

    // Puts the whole blob on a wall, so that several of its parts touch the spikes at once
    static void TouchSpikes()
    {
        // The first tiled cell above y = 0 serves as the wall, and the whole blob is shifted by
        // the offset from the body to that cell, so every part keeps its place relative to the
        // body.
        Node wall = Grid.instance.grid.First(n => n.tilePrefab != null && n.worldPosition.y > 0);
        Player.instance.transform.position += wall.worldPosition - Player.Body.transform.position;
        Host.Frame();
    }

    [Fact]
    public void SpikesTakeOneLifeADeathAndPutThePlayerBackUntilTheLastEndsTheRun()
    {
        // After one second one touch takes lives to 2 without killing; the body is put back
        // exactly on an open node whose cell above is also open and which lies within the camera's
        // vertical view, every part stays dynamic and the edge flash starts at 1.
        Run(1);
        PlayerDeath death = PlayerDeath.instance;
        Material material = Player.instance.GetComponent<Renderer>().material;
        TouchSpikes();
        Assert.Equal(2, death.lives);
        Assert.False(Player.IsDead);
        // First throws if no walkable node sits exactly at the body, so this line also checks that
        // the body was put on a node.
        Node node = Grid.walkableNodes.First(n => n.worldPosition == Player.Body.transform.position);
        Assert.True(Grid.instance.grid[(node.gridY + 1) * Grid.instance.gridSizeX + node.gridX].walkable);
        Assert.InRange(Camera.main.WorldToViewportPoint(node.worldPosition).y, 0, 1);
        Assert.All(Player.BodiesWForce, b => Assert.False(b.GetComponent<Rigidbody2D>().isKinematic));
        Assert.Equal(1, material.GetFloat("_OuterEdgeThickness"));
        // touches while the flash runs take no life
        TouchSpikes();
        Assert.Equal(2, death.lives);
        // Every part except the body is made kinematic and the body is stopped before the 2.4 s
        // wait, after which the edge thickness must be back at 0.
        foreach (Rigidbody2D part in Player.instance.GetComponentsInChildren<Rigidbody2D>()) part.isKinematic = part != BodyRb;
        BodyRb.velocity = Vector2.zero;
        Run(2.4f);
        Assert.Equal(0, material.GetFloat("_OuterEdgeThickness"));

        // With one life left a touch ends the run: the player is dead, the game stops, PlayerDied
        // is set and the run's points are saved as the best, and the next frame sets
        // _DissolveAmount to 1; touching again after 2.4 s leaves lives at 0.
        death.lives = 1;
        TouchSpikes();
        Assert.True(Player.IsDead);
        Assert.False(GameStates.GameStarted);
        Assert.Equal(1, Player.Animator.GetFloat("PlayerDied"));
        Assert.Equal(ScoreManager.RunPoints, PlayerPrefs.GetInt("BestPoints"));
        Host.Frame();
        Assert.Equal(1, material.GetFloat("_DissolveAmount"));
        Player.instance.transform.position += new Vector3(100, 0, 0);
        Run(2.4f);
        TouchSpikes();
        Assert.Equal(0, death.lives);
    }

    [Fact]
    public void PickupsFillAPoolComeOnEachNewChunkAndGiveALife()
    {
        PickupSpawner spawner = Object.FindObjectOfType<PickupSpawner>();
        // The spawner pools 30 pickups, all hidden at first, and one is shown on an open node
        // after a chunk is generated.
        Assert.Equal(30, spawner.ActiveAmmo.Count);
        Assert.All(spawner.ActiveAmmo, p => Assert.False(p.activeSelf));
        RunUntil(() => spawner.ActiveAmmo.Any(p => p.activeSelf));
        GameObject pickup = spawner.ActiveAmmo.First(p => p.activeSelf);
        Assert.Contains(Grid.walkableNodes, n => n.worldPosition == pickup.transform.position);

        // Putting a pickup on the body collects it within one frame and lives become 4; two
        // further pickupHealth calls end at 5, so lives stop at 5.
        pickup.transform.position = Player.Body.transform.position;
        Host.Frame();
        Assert.False(pickup.activeSelf);
        Assert.Equal(4, PlayerDeath.instance.lives);
        PlayerDeath.instance.pickupHealth();
        PlayerDeath.instance.pickupHealth();
        Assert.Equal(5, PlayerDeath.instance.lives);

        // DisableActive hides only shown pickups far from the camera: the one placed at the camera
        // stays, and the one 100 units above it is hidden.
        var shown = spawner.ActiveAmmo.Where(p => !p.activeSelf).Take(2).ToList();
        shown[0].transform.position = Camera.main.transform.position;
        shown[1].transform.position = Camera.main.transform.position + new Vector3(0, 100, 0);
        shown.ForEach(p => p.SetActive(true));
        spawner.DisableActive();
        Assert.True(shown[0].activeSelf);
        Assert.False(shown[1].activeSelf);
    }

    [Fact]
    public void PickupsTakeTheNodesBeforeTheLastAndWeaponsAreNeverTheActiveGun()
    {
        Run(0.1f);
        PickupSpawner spawner = Object.FindObjectOfType<PickupSpawner>();
        Grid.walkableNodes.Clear();
        // Twenty-five nodes at x 0 to 24 and y = -50 replace the walkable list; every pickup
        // placed on them must lie at x 5 to 23, from the 20th-last to the 2nd-last node, and 23
        // must be used.
        for (int i = 0; i < 25; i++) Grid.walkableNodes.Add(new Node(true, new Vector3(i, -50, 0), 0, 0));
        for (int i = 0; i < 30; i++) spawner.SpawnAmmo();
        var taken = spawner.ActiveAmmo.Where(p => p.activeSelf && p.transform.position.y == -50).Select(p => p.transform.position.x).ToList();
        Assert.All(taken, x => Assert.InRange(x, 25 - 20, 25 - 2));
        Assert.Contains(23f, taken);
        // Weapon pickups appear as a triple gun or a rocket, never as a pistol.
        Assert.True(GameObject.Find("TripleGunPickup(Clone)") != null || GameObject.Find("RocketPickup(Clone)") != null);
        Assert.Null(GameObject.Find("PistolPickup(Clone)"));
    }

    [Fact]
    public void OverdriveMeterAddsAPickupsWorthUpToItsCap()
    {
        Run(0.05f);
        OverdriveModeController meter = Object.FindObjectOfType<OverdriveModeController>();
        meter.increaseCount();
        // One increaseCount adds 0.05 to pickupsCollected, and 21 calls end at 0.75 instead of
        // 1.05, so the value is capped at 0.75.
        Assert.Equal(0.05f, Private<float>(meter, "pickupsCollected"), 4);
        for (int i = 0; i < 20; i++) meter.increaseCount();
        Assert.Equal(0.75f, Private<float>(meter, "pickupsCollected"), 4);
    }
}
