/*
 * Tracks an enemy's hits and handles its death and cleanup. Each activation resets the hit count
 * and restarts two loops: one raises the Unit speed every second, and one disables the enemy once
 * it falls far below the camera. takeDamage adds the shooter's damage, flashing the sprite while
 * the enemy survives, then awarding a kill and calling Explode once the total reaches maxHits.
 * Disable releases the arms, freezes the body and stops both loops; for a boss it also restarts
 * normal spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyLife : MonoBehaviour
{
    public bool isBoss;

    public GameObject Arm;
    public GameObject rArm;
    public GameObject lArm;

    public GameObject Bullet;
    public GameObject ExplosionParticle;
    public GameObject KillPointsTxt;

    int maxHits;
    int currentHits;

    SpriteRenderer Sprite;
    Color original;

    Coroutine SpeedRoutine;
    Coroutine CameraRoutine;

    Unit unitScript;

    WaitForSeconds cameraCheckInterval;

    float yTolerance = 30F;

    bool isDead;

    private void Awake()
    {
        Sprite = GetComponent<SpriteRenderer>();
        original = Sprite.color;
        unitScript = GetComponent<Unit>();
        cameraCheckInterval = new WaitForSeconds(0.25F);
    }

    //New instantiable objects
    private void OnEnable()
    {
        isDead = false;
        // Deactivation stops coroutines, so a Flash cut short would otherwise leave the sprite
        // black when the object is reused.
        if (Sprite != null) Sprite.color = original;
        // OnEnable puts maxHits back to 20, so SetMaxHits only lasts if it is called after the
        // enemy is activated.
        maxHits = 20;
        currentHits = 0;

        rArm = null;
        lArm = null;

        SpeedRoutine = StartCoroutine(IncreaseSpeed());
        CameraRoutine = StartCoroutine(CheckCamera());
        if (GameStates.GameStarted) SoundManager.instance.SoundFX[2].PlaySFX();
    }

    //Adds new arms to the enemy
    public void AddArms(GameObject _lArm, GameObject _rArm)
    {
        lArm = _lArm;
        if (lArm != null)
            lArm.GetComponent<ArmScript>()
            .ConnectArm(gameObject, new Vector2(-2.40f, 0));

        rArm = _rArm;
        if (rArm != null)
            rArm.GetComponent<ArmScript>()
            .ConnectArm(gameObject, new Vector2(2.40f, 0));
    }

    void RemoveArms()
    {
        // Each arm is released on its own, as either one may be missing.
        if (rArm != null)
        {
            rArm.GetComponent<ArmScript>().DisconnectArm();
            rArm = null;
        }
        if (lArm != null)
        {
            lArm.GetComponent<ArmScript>().DisconnectArm();
            lArm = null;
        }
    }

    //Used for boss health
    public void SetMaxHits(int hits)
    {
        maxHits = hits;
    }

    void ResetPhysics()
    {
        if (GetComponent<Rigidbody2D>() != null)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().angularVelocity = 0;
            GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }
    
    //Increases the enemy's speed every second
    IEnumerator IncreaseSpeed()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (unitScript != null) unitScript.IncreaseSpeed(2);
        }
    }

    //Applies Damage to enemy and checks kill status
    public void takeDamage()
    {
        currentHits += ShootingManager.bulletDamage;
        if (unitScript != null && !unitScript.disableFollow && !isBoss)
            GetComponent<Rigidbody2D>().AddForce(Vector2.down * 200, ForceMode2D.Impulse);

        // If maxHits were 100 and bulletDamage 5, each hit would raise dissolve by 0.05, reaching
        // 1 on the twentieth hit.
        if (isBoss) GetComponent<BossShader>().dissolve = (float)currentHits / maxHits;

        if (currentHits >= maxHits && !isDead)
        {
            // isDead makes the kill award and Explode happen once, even if more hits arrive before
            // the object is deactivated.
            isDead = true;
            PointsCounter.instance.UpdateKills(isBoss);
            KillPointsTxtManager.instance.SpawnTxt(transform.position, PointsCounter.killPoints.ToString());
            Explode();
        }
            

        if (currentHits < maxHits) StartCoroutine("Flash");
    }

    IEnumerator CheckCamera()
    {
        while (true)
        {
            // Viewport (0, 0) at depth 20 gives the screen's bottom edge. An enemy more than 30
            // units below it is disabled without a kill award; bosses are never culled this way.
            Vector3 bottomPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 20));
            if (transform.position.y < bottomPos.y - yTolerance && !isBoss)
                Disable();
            yield return cameraCheckInterval;
        }
    }

    //Runs death related animations and audio
    public void Explode()
    {
        // CircleEnemyAttack calls this directly after its swell, so that path skips the kill award
        // in takeDamage.
        SoundManager.instance.SoundFX[1].PlaySFX();
        PoolManager.instance.ReuseObject(ExplosionParticle, transform.position, Quaternion.identity);
        SoundManager.instance.SoundFX[0].PlaySFX();
        Camera.main.GetComponent<IndependentCamera>().ShakeScreen();
        Disable();
    }
    
    IEnumerator Flash()
    {
        Sprite.color = Color.black;
        yield return new WaitForSeconds(0.3F);
        Sprite.color = original;
    }

    public delegate void EnemyLifeEvent();

    //Disables enemy related objects when killed
    public void Disable()
    {
        RemoveArms();
        ResetPhysics();
        StopCoroutine(SpeedRoutine);
        StopCoroutine(CameraRoutine);

        if (isBoss)
        {
            PathGenerator.bossMode = false;
            DifficultyManager.instance.Interlude();
            EnemieSpawner.instance.StartSpawn();
            EnemieSpawner.instance.MakeBossHarder();
        }

        gameObject.SetActive(false);
        EnemieSpawner.instance.ActiveEnemies.Remove(gameObject);
    }
}
