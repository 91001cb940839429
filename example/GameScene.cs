/*
 * Builds the game's scene in code between Host.BeginScene and Host.EndScene. It names the physics
 * layers and stops collisions between chosen layer pairs. It then makes the camera, the player
 * blob, the prefabs for bullets, guns, tiles, pickups, enemies and particles, the manager object
 * with its components, and the screen controls, and fills each component's fields and listeners
 * with objects made before it. Order matters: the player comes first because the shooting manager
 * takes its hands, and the explosion particle made for shooting is passed on to both enemies.
 * Click presses a named control the way the screen would.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game's scene, built as the engine would load it, with blank sprites for the art.
public static class GameScene
{
    // What the shop button's click spends, as its inspector argument
    public const int ShopCost = 20;
    /// <summary>
    /// Walls is 8, and the layer-name array in Build maps onto layers 8 to 14, so these values must
    /// stay in step with that array.
    /// </summary>
    public const int Walls = 8, Bullets = 10, Pickups = 11, PlayerColliders = 12, BodiesWForce = 13, EnemyBullets = 14, Enemies = 19;

    public static void Build()
    {
        Host.BeginScene();
        // Entry i names layer Walls + i. The empty entry leaves layer 9 unnamed, and i = 2 gives
        // layer 10 the name "Bullets", matching the constant.
        string[] layerNames = { "Walls", "", "Bullets", "Pickups", "PlayerColliders", "BodiesWForce", "EnemyBullets" };
        for (int i = 0; i < layerNames.Length; i++) LayerMask.SetLayerName(Walls + i, layerNames[i]);
        LayerMask.SetLayerName(Enemies, "Enemies");
        // Each row is a pair of layers that pass through each other. Among the named layers,
        // player bullets only meet walls and enemies, and enemy bullets only meet the player's arm
        // and vertex layers. Enemies move through walls and pickups.
        int[,] ignored = { { Bullets, Bullets }, { Bullets, Pickups }, { Bullets, PlayerColliders }, { Bullets, BodiesWForce }, { Bullets, EnemyBullets },
            { EnemyBullets, EnemyBullets }, { EnemyBullets, Enemies }, { EnemyBullets, Pickups }, { EnemyBullets, Walls }, { Enemies, Pickups }, { Enemies, Walls } };
        // GetLength(0) is the row count, 11 here, and each row's two columns are the two layers.
        for (int i = 0; i < ignored.GetLength(0); i++) Physics2D.IgnoreLayerCollision(ignored[i, 0], ignored[i, 1]);

        GameObject camera = Obj("Main Camera", null, 0, 30);
        camera.tag = "MainCamera";
        // Obj placed the camera at y 30; this keeps that height and moves it to z -10, so the
        // scene at z 0 lies in front of it.
        camera.transform.position = new Vector3(0, 30, -10);
        Camera view = camera.AddComponent<Camera>();
        view.orthographic = true;
        // With orthographicSize 40 the view is 80 units tall. The fixed 9/16 aspect makes it 80 ×
        // 9 / 16 = 45 units wide, centred on x 0 and y 30.
        view.orthographicSize = 40;
        view.aspect = 9 / 16f;
        camera.AddComponent<IndependentCamera>().playerViewHeight = 0.85f;

        GameObject dust = Prefab("Dust");
        dust.AddComponent<ParticleSystem>();
        // BuildPlayer returns the blob's centre vertex and its two hands. The centre vertex
        // carries the shooting, control, state and death components added below, and the guns are
        // held in the hands. The dust prefab becomes the landing particle.
        BuildPlayer(dust, out GameObject body, out GameObject leftHand, out GameObject rightHand);

        // Most managers below live on this one object, and their static instance properties find
        // them through FindObjectOfType.
        GameObject manager = new GameObject("GameManager");
        GameObject bullet = Prefab("Bullet", Bullets);
        Sprite(bullet);
        // The bullet's body is kinematic and its radius-0.3 circle is a trigger, so it reports
        // overlaps rather than being pushed.
        Body(bullet, true);
        Circle(bullet, 0.3f, true);
        bullet.AddComponent<MoveBullet>();
        bullet.AddComponent<BulletParticles>();

        ShootingManager shooting = body.AddComponent<ShootingManager>();
        shooting.BulletPrefab = bullet;
        // Each particle prefab is a bare object with a ParticleSystem, made by Particle.
        shooting.BulletGroundParticle = Particle("BulletGroundParticle");
        shooting.BulletEnemyParticle = Particle("BulletEnemyParticle");
        shooting.EnemyExplosionParticle = Particle("EnemyExplosionParticle");
        shooting.RocketExplosionParticle = Particle("RocketExplosionParticle");
        // Of the four particles, only the rocket explosion gets a collider: a trigger circle of
        // radius 3 on the default layer.
        Circle(shooting.RocketExplosionParticle, 3, true);
        shooting.RocketExplosionParticle.AddComponent<RocketExplosion>();
        shooting.LeftHand = leftHand;
        shooting.RightHand = rightHand;
        // After the gun, Weapon's arguments are fire rate, two-handed, pattern, kickback, damage,
        // bullet life, burst, reload, rockets and sound index. The triple gun, for example, has
        // rate 0.25, pattern "triple", kickback 30, damage 2, life 1.2, burst 1, reload 0.5 and
        // sound 5. The sound indices 4 to 6 must stay below the 11 slots made for SoundManager,
        // and the two-handed flag is given to Gun and Weapon with the same value.
        shooting.Guns = new List<WeaponObject> {
            Weapon(Gun("Pistol", false), 0.15f, false, "single", 20, 1, 1.5f, 0, 0, false, 4),
            Weapon(Gun("TripleGun", true), 0.25f, true, "triple", 30, 2, 1.2f, 1, 0.5f, false, 5),
            Weapon(Gun("RocketLauncher", false), 0.5f, false, "single", 40, 5, 2, 0, 0, true, 6)
        };
        PlayerControls controls = body.AddComponent<PlayerControls>();
        controls.canShoot = true;
        // Bottom is the child BuildPlayer puts 1.6 below the centre. Transform.Find returns null
        // for a missing child, so renaming it there would make this line throw.
        controls.Bottom = body.transform.Find("Bottom").gameObject;
        controls.GameManager = manager;
        body.AddComponent<PlayerStates>();
        body.AddComponent<PlayerDeath>();

        // There are forty-seven wall tile prefabs, Tile0 to Tile46. Each has the same two-sprite
        // array, a solid circle of radius 1.5 and Spikes, and the Grid receives them in this
        // order.
        GameObject[] tiles = new GameObject[47];
        Sprite[] tileSprites = { new Sprite(), new Sprite() };
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i] = Prefab("Tile" + i, Walls);
            Sprite(tiles[i]);
            tiles[i].AddComponent<TileSpritePicker>().Sprites = tileSprites;
            Circle(tiles[i], 1.5f, false);
            tiles[i].AddComponent<Spikes>();
        }
        // The path search in PathRequestManager reads Grid.instance, and the Grid added below sits
        // on this same object.
        manager.AddComponent<PathRequestManager>();
        manager.AddComponent<PoolManager>();
        PickupSpawner pickups = manager.AddComponent<PickupSpawner>();
        // The life pickup gets a trigger circle of radius 0.8, while the weapon pickups below get
        // only a sprite. All are on the Pickups layer, which bullets, enemy bullets and enemies
        // pass through.
        pickups.LifePickupPrefab = Prefab("LifePickup", Pickups);
        Sprite(pickups.LifePickupPrefab);
        Circle(pickups.LifePickupPrefab, 0.8f, true);
        pickups.LifePickupPrefab.AddComponent<PickupLife>();
        pickups.WeaponPickups = new List<GameObject>();
        foreach (string name in new[] { "PistolPickup", "TripleGunPickup", "RocketPickup" })
        {
            GameObject weaponPickup = Prefab(name, Pickups);
            Sprite(weaponPickup);
            pickups.WeaponPickups.Add(weaponPickup);
        }
        manager.AddComponent<Grid>().TilePrefabs = tiles;
        manager.AddComponent<PathGenerator>();
        manager.AddComponent<TileMaskSetter>();

        SoundManager sound = manager.AddComponent<SoundManager>();
        // There are eleven sound slots, each with its own AudioSource on a child of the manager.
        // Weapons name them by index, and AudioControls mutes them all at once.
        sound.SoundFX = new SoundEffect[11];
        for (int i = 0; i < sound.SoundFX.Length; i++)
        {
            sound.SoundFX[i] = new SoundEffect { Source = Obj("SFX" + i, manager.transform).AddComponent<AudioSource>() };
        }
        // This single music source is the one AudioControls.CheckMusicPreferences mutes or
        // unmutes.
        manager.AddComponent<AudioControls>().Music = new[] { Obj("Music", manager.transform).AddComponent<AudioSource>() };

        EnemieSpawner spawner = manager.AddComponent<EnemieSpawner>();
        // Both enemy kinds reuse the explosion particle prefab made for the shooting manager.
        spawner.Enemies = new[] { Jellyfish(shooting.EnemyExplosionParticle) };
        spawner.Boss = Boss(shooting.EnemyExplosionParticle);
        manager.AddComponent<DifficultyManager>();

        ScoreManager score = manager.AddComponent<ScoreManager>();
        score.CreditsValue = Obj("CreditsValue").AddComponent<Text>();
        score.BigCreditsValue = Obj("BigCreditsValue").AddComponent<Text>();
        score.AdRewardDisplay = Obj("AdRewardDisplay");
        // The ad reward display and the loading overlay start hidden.
        score.AdRewardDisplay.SetActive(false);
        score.LoadingOverlay = Obj("LoadingOverlay");
        score.LoadingOverlay.SetActive(false);
        manager.AddComponent<PointsCounter>();
        GameObject killText = Prefab("KillPointsTxt");
        // This Text on the kill-points prefab is what KillPointsTxtManager copies into its pool.
        manager.AddComponent<KillPointsTxtManager>().TxtPrefab = killText.AddComponent<Text>();
        manager.AddComponent<DistanceCalculator>();
        manager.AddComponent<PlayerAnimations>();
        manager.AddComponent<OverdriveModeController>().GameManager = manager;

        PlayerPreferences preferences = manager.AddComponent<PlayerPreferences>();
        // UIToggle sets each starting value before it attaches the listener, so these starting
        // values don't call the preference methods.
        preferences.sfxToggle = UIToggle("SFXToggle", true, preferences.ToggleSFX);
        preferences.musicToggle = UIToggle("MusicToggle", true, preferences.ToggleMusic);
        preferences.buttonsToggle = UIToggle("ButtonsToggle", true, preferences.ToggleButtonControls);
        // The control toggles act as a toggle group: when either changes, the other takes the opposite value
        preferences.swipesToggle = UIToggle("SwipesToggle", false, swipes => preferences.buttonsToggle.isOn = !swipes.isOn);
        // Unity's Toggle fires onValueChanged only when isOn really changes, so the pair settles
        // after one bounce. Turning swipes on sets buttons off, which sets swipes on again; that
        // value is unchanged, so the chain stops.
        preferences.buttonsToggle.onValueChanged.AddListener(on => preferences.swipesToggle.isOn = !on);
        UIButton("Leaderboard").onClick.AddListener(score.OnShowLeaderboard);
        // The ad service is not in the code: this button stands for its reward callback
        UIButton("AdReward").onClick.AddListener(score.RewardForAd);
        // Every click of the shop button spends ShopCost, 20.
        UIButton("Shop").onClick.AddListener(() => score.SpendCredits(ShopCost));
        HoldButton shoot = Obj("Shoot").AddComponent<HoldButton>();
        // Pressing the shoot control calls shootButtonDown, and letting go calls shootButtonUp.
        shoot.onPress.AddListener(controls.shootButtonDown);
        shoot.onRelease.AddListener(controls.shootButtonUp);
        manager.AddComponent<GameStates>();
        Host.EndScene();
    }

    // The soft blob: the outline vertices around the centroid (Player.Body), its face, arms, hands and costumes
    static void BuildPlayer(GameObject dust, out GameObject body, out GameObject leftHand, out GameObject rightHand)
    {
        // The blob's root stands at y 6 in the world, and every vertex below is placed relative to
        // it.
        GameObject blob = Obj("OBLONG-1", null, 0, 6);
        Player player = blob.AddComponent<Player>();
        blob.AddComponent<Animator>();
        Vector3[] vertices = new Vector3[9];
        GameObject[] verts = new GameObject[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Vertex 0 is the centre. Vertices 1 to 8 sit 45° apart from 67.5°, on an ellipse 0.7
            // wide and 0.9 tall: i = 2 gives 112.5°, about (-0.27, 0.83), and i = 8 gives 382.5°,
            // the same as 22.5°.
            float angle = (22.5f + 45 * i) * Mathf.Deg2Rad;
            vertices[i] = i == 0 ? Vector3.zero : new Vector3(0.7f * Mathf.Cos(angle), 0.9f * Mathf.Sin(angle), 0);
            verts[i] = Obj("Vertex" + i, blob.transform, vertices[i].x, vertices[i].y, BodiesWForce);
            verts[i].tag = "BlobCollider";
            // Each vertex gets a kinematic body of mass 1 and drag 5, a solid circle of radius
            // 0.3, the BodiesWForce layer and the BlobCollider tag.
            Body(verts[i], true, 1, 5);
            Circle(verts[i], 0.3f, false);
        }
        body = verts[0];
        // The mesh takes the same local positions as the vertex objects, so mesh vertex i starts
        // where verts[i] is.
        blob.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
        blob.AddComponent<MeshRenderer>().sharedMaterial = new Material(new Shader("_DissolveAmount", "_OuterEdgeThickness"));
        BlobConfigurator configurator = blob.AddComponent<BlobConfigurator>();
        configurator.lineMaterial = new Material(new Shader());

        GameObject face = Obj("Face", body.transform, 0, 0.3f);
        Sprite(face);
        configurator.Face = face;
        face.AddComponent<FaceJoints>();
        Obj("Mouth", face.transform, 0, -0.3f).AddComponent<MouthRotation>();
        // The arms sit 0.9 to each side and 0.3 below the centre, on the PlayerColliders layer.
        // Each hand sits a further 0.2 out and 0.5 down, about (±1.1, -0.8) from the centre.
        GameObject leftArm = Obj("LeftArm", body.transform, -0.9f, -0.3f, PlayerColliders);
        GameObject rightArm = Obj("RightArm", body.transform, 0.9f, -0.3f, PlayerColliders);
        leftHand = Obj("LeftHand", leftArm.transform, -0.2f, -0.5f);
        rightHand = Obj("RightHand", rightArm.transform, 0.2f, -0.5f);
        // Arms and hands get heavy kinematic bodies, with mass 100 and drag 50, but only the arms
        // get colliders.
        foreach (GameObject part in new[] { leftArm, rightArm, leftHand, rightHand }) Body(part, true, 100, 50);
        Circle(leftArm, 0.3f, false);
        Circle(rightArm, 0.3f, false);
        // Bottom is the child that Build looks up by name for PlayerControls.
        Obj("Bottom", body.transform, 0, -1.6f);
        Obj("CollisionCenter", body.transform, 0, -1.5f).AddComponent<PlayerCollisionCenter>().GroundCollisionParticle = dust;

        // Five costumes, their parts hidden until one is worn; the glasses sit deeper, on the face
        GameObject eyes = Obj("Eyes", body.transform), hat = Obj("Hat", body.transform), horn = Obj("Horn", body.transform);
        GameObject crown = Obj("Crown", body.transform), glasses = Obj("Glasses", face.transform);
        eyes.AddComponent<Animator>();
        hat.AddComponent<Animator>();
        glasses.AddComponent<Animator>();
        Sprite(horn);
        GameObject tail = Obj("Tail", horn.transform);
        tail.AddComponent<TrailRenderer>();
        tail.AddComponent<UnichornTail>().order = 2;
        // Costume i wears the parts in row i. The last costume adds glasses to the same eyes
        // object as the first, so both costumes show one shared object.
        GameObject[][] costumes = { new[] { eyes }, new[] { hat }, new[] { horn }, new[] { crown }, new[] { glasses, eyes } };
        player.AvailableCostumes = new CostumeObject[costumes.Length];
        for (int i = 0; i < costumes.Length; i++)
        {
            player.AvailableCostumes[i] = ScriptableObject.CreateInstance<CostumeObject>();
            player.AvailableCostumes[i].CostumeElements = costumes[i];
        }
        // All five distinct parts start hidden; eyes belongs to two costumes but is listed once.
        foreach (GameObject part in new[] { eyes, hat, horn, crown, glasses }) part.SetActive(false);

        player.centroid = body;
        player._Top = Obj("Top", body.transform, 0, 1.8f);
        // ForceBodies holds all nine vertices, the centre included, while anchorBodies is an empty
        // array rather than null.
        player.ForceBodies = verts;
        player.anchorBodies = new GameObject[0];
        player.leftArm = new[] { leftArm };
        player.rightArm = new[] { rightArm };
    }

    // A jellyfish: spins near the player, its tentacle latches on, and it brings an arm on each side
    static GameObject Jellyfish(GameObject explosion)
    {
        // The jellyfish is on the Enemies layer, which ignores walls, so it moves through tiles.
        // Its kinematic body has mass 5 and drag 10, with a solid circle of radius 1.
        GameObject jelly = Prefab("Jellyfish", Enemies);
        Sprite(jelly);
        Body(jelly, true, 5, 10);
        Circle(jelly, 1, false);
        jelly.AddComponent<Unit>().PathfindingTarget = Unit.Target.Player;
        EnemyLife life = jelly.AddComponent<EnemyLife>();
        life.ExplosionParticle = explosion;
        CircleEnemyAttack attack = jelly.AddComponent<CircleEnemyAttack>();
        // Sprite returns the renderer it adds, so the attack gets the face's SpriteRenderer
        // alongside the DefaultFace and AttackFace sprites.
        attack.Face = Sprite(Obj("Face", jelly.transform));
        attack.DefaultFace = new Sprite();
        attack.AttackFace = new Sprite();
        // The tentacle sits 1.2 below the centre with its own radius-0.6 circle on the Enemies
        // layer, and SlapCollision is given the jellyfish it belongs to.
        GameObject tentacle = Obj("Tentacle", jelly.transform, 0, -1.2f, Enemies);
        Circle(tentacle, 0.6f, false);
        tentacle.AddComponent<SlapCollision>().Body = jelly;

        // The arm is a separate prefab held by EnemyLife, and its ArmScript can join it to a body
        // with a hinge.
        life.Arm = Prefab("JellyArm", Enemies);
        life.Arm.AddComponent<ArmScript>();
        WormBodyLine worm = life.Arm.AddComponent<WormBodyLine>();
        worm.BodyParts = new GameObject[3];
        for (int i = 0; i < worm.BodyParts.Length; i++)
        {
            worm.BodyParts[i] = Obj("ArmPart" + i, life.Arm.transform, 0, -0.8f * i, Enemies);
            Body(worm.BodyParts[i], true, 1, 5);
        }
        worm.Line = life.Arm.AddComponent<LineRenderer>();
        // The line gets one point per part, so positionCount follows BodyParts' length.
        worm.Line.positionCount = worm.BodyParts.Length;
        return jelly;
    }

    // The boss: approaches, then its attack clip calls Reload and Shoot, firing from three bullet holes
    static GameObject Boss(GameObject explosion)
    {
        // The boss is the heaviest enemy, with mass 50 and a circle of radius 3.
        GameObject boss = Prefab("Boss", Enemies);
        Sprite(boss).sharedMaterial = new Material(new Shader("_DissolveAmount"));
        Body(boss, true, 50, 10);
        Circle(boss, 3, false);
        EnemyLife life = boss.AddComponent<EnemyLife>();
        life.isBoss = true;
        life.ExplosionParticle = explosion;
        boss.AddComponent<BossShader>();
        Animator animator = boss.AddComponent<Animator>();
        // In the attackmode clip, Reload is called at 0.2 and Shoot at 0.5, so within one pass the
        // reload comes first.
        animator.AddEvent("attackmode", 0.2f, "Reload");
        animator.AddEvent("attackmode", 0.5f, "Shoot");

        // Boss bullets are on EnemyBullets, which ignores walls, pickups, enemies and player
        // bullets.
        GameObject bossBullet = Prefab("BossBullet", EnemyBullets);
        Sprite(bossBullet);
        Body(bossBullet, true);
        bossBullet.AddComponent<PolygonCollider2D>().radius = 0.5f;
        bossBullet.AddComponent<EnemyBulletLogic>();
        bossBullet.AddComponent<Spikes>();
        float[] angles = { -20, 0, 20 };
        GameObject[] holes = new GameObject[angles.Length];
        for (int i = 0; i < holes.Length; i++)
        {
            // i - 1 spreads the three holes to x -1, 0 and 1 at y 2, and the matching angles -20,
            // 0 and 20 fan them out.
            holes[i] = Obj("BulletHole" + i, boss.transform, i - 1, 2);
            holes[i].transform.localRotation = Quaternion.Euler(0, 0, angles[i]);
            BossBulletShooter shooter = holes[i].AddComponent<BossBulletShooter>();
            shooter.BossBullet = bossBullet;
            shooter.BulletPlaceholder = Obj("BulletPlaceholder", holes[i].transform);
            Sprite(shooter.BulletPlaceholder);
            // Each hole's placeholder sprite starts hidden.
            shooter.BulletPlaceholder.SetActive(false);
        }
        boss.AddComponent<BossAttackControlls>().BulletHoles = holes;
        return boss;
    }

    // A gun held in a hand fires from its barrel tip, turned so that the bullets fly down
    static GameObject Gun(string name, bool twoHanded)
    {
        GameObject gun = Prefab(name);
        Sprite(gun);
        GunParts parts = gun.AddComponent<GunParts>();
        // A one-handed gun has its flash at (1, 0) and its tip at (0.8, 0), turned 90°. A
        // two-handed gun has its flash at (0, -1.6) and its tip at (0, -1.5), unturned.
        parts.FlashObject = Obj("Flash", gun.transform, twoHanded ? 0 : 1, twoHanded ? -1.6f : 0);
        Sprite(parts.FlashObject);
        parts.BarrelTip = Obj("BarrelTip", gun.transform, twoHanded ? 0 : 0.8f, twoHanded ? -1.5f : 0);
        if (!twoHanded) parts.BarrelTip.transform.localRotation = Quaternion.Euler(0, 0, 90);
        // In both cases the handles sit 0.6 to either side of the gun's centre.
        parts.LeftHandle = Obj("LeftHandle", gun.transform, -0.6f, 0);
        parts.RightHandle = Obj("RightHandle", gun.transform, 0.6f, 0);
        return gun;
    }

    static WeaponObject Weapon(GameObject gun, float fireRate, bool twoHanded, string pattern, float kickBack, int damage, float life,
        float burst, float reload, bool rockets, int sound)
    {
        // The arguments are copied into a new WeaponObject named after the gun prefab, so the
        // pistol's asset is named "Pistol".
        WeaponObject weapon = ScriptableObject.CreateInstance<WeaponObject>();
        weapon.name = gun.name;
        weapon.gunPrefab = gun;
        weapon.fireRate = fireRate;
        weapon.twoHanded = twoHanded;
        weapon.bulletPattern = pattern;
        weapon.kickBack = kickBack;
        weapon.damage = damage;
        weapon.bulletLifeLenght = life;
        weapon.burstLength = burst;
        weapon.reloadTime = reload;
        weapon.shootsRockets = rockets;
        weapon.SoundFXIndex = sound;
        return weapon;
    }

    // Clicks the screen's button or toggle of that name: a button runs its onClick, a held button is pressed and let go
    // after the given frame, a toggle flips. False when the screen has no such control.
    public static bool Click(string name, System.Action frame)
    {
        // GameObject.Find only finds active objects, so a hidden control counts as absent.
        GameObject control = GameObject.Find(name);
        if (control == null) return false;
        // Components are tried in the order Button, HoldButton, Toggle. An object that has none of
        // them also returns false.
        if (control.GetComponent<Button>() is Button button) button.onClick.Invoke();
        else if (control.GetComponent<HoldButton>() is HoldButton hold)
        {
            hold.onPress.Invoke();
            // frame runs between press and release, so whatever it does happens while the button
            // is held.
            frame();
            hold.onRelease.Invoke();
        }
        else if (control.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = !toggle.isOn;
        else return false;
        // Flipping a toggle's isOn fires its onValueChanged listeners, such as the preference
        // methods attached in Build.
        return true;
    }

    static Button UIButton(string name)
    {
        return Obj(name).AddComponent<Button>();
    }

    static Toggle UIToggle(string name, bool isOn, System.Action<Toggle> onChange)
    {
        Toggle toggle = Obj(name).AddComponent<Toggle>();
        toggle.isOn = isOn;
        // The listener ignores the new bool and passes the toggle itself, so onChange reads isOn
        // from it.
        toggle.onValueChanged.AddListener(on => onChange(toggle));
        return toggle;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        GameObject obj = new GameObject(name);
        obj.layer = layer;
        // The parent is set before the position, so x and y are offsets from the parent, and local
        // z is always 0.
        if (parent != null) obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static GameObject Prefab(string name, int layer = 0)
    {
        // Prefabs are built at the origin, and callers add their components to whatever MakeAsset
        // returns.
        return Host.MakeAsset(Obj(name, null, 0, 0, layer));
    }

    static GameObject Particle(string name)
    {
        GameObject particle = Prefab(name);
        particle.AddComponent<ParticleSystem>();
        return particle;
    }

    static SpriteRenderer Sprite(GameObject obj)
    {
        SpriteRenderer sprite = obj.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite();
        return sprite;
    }

    static void Body(GameObject obj, bool kinematic, float mass = 1, float drag = 0)
    {
        Rigidbody2D rb = obj.AddComponent<Rigidbody2D>();
        // The defaults of mass 1 and drag 0 are what the two bullet prefabs get.
        rb.isKinematic = kinematic;
        rb.mass = mass;
        rb.drag = drag;
    }

    static void Circle(GameObject obj, float radius, bool trigger)
    {
        CircleCollider2D circle = obj.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
    }
}

// A button that acts while held: the screen calls onPress when a finger goes down on it and onRelease when it lifts
// (an EventTrigger's Pointer Down and Pointer Up)
public class HoldButton : MonoBehaviour
{
    /// <summary>
    /// Both events exist as soon as the component does, so listeners can be added right after
    /// AddComponent, as Build does for the shoot control.
    /// </summary>
    public UnityEngine.Events.UnityEvent onPress = new UnityEngine.Events.UnityEvent(), onRelease = new UnityEngine.Events.UnityEvent();
}
