/*
 * Drives a boss through a repeating cycle. Move glides it toward a point above the player, Attack
 * halts it and raises the animator's attackmode flag, and Shoot clears the flag and fires from
 * every entry in BulletHoles. Two chained delays after Shoot reload the shooters and then restart
 * Move. MoveRoutine is the one handle shared across these steps, so each restart overwrites it and
 * OnDisable stops whichever Move is current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAttackControlls : MonoBehaviour
{
    public GameObject[] BulletHoles;
    Animator animator;
    WaitForSeconds reloadDelay;
    WaitForSeconds afterAttackDelay;
    WaitForSeconds preAttackDelay;

    float distance;
    float speed;

    Coroutine MoveRoutine;

    private void OnEnable()
    {
        animator = GetComponent<Animator>();
        reloadDelay = new WaitForSeconds(0.6f);
        afterAttackDelay = new WaitForSeconds(0.2f);
        preAttackDelay = new WaitForSeconds(0.3f);
        speed = 75F;
        
        MoveRoutine = StartCoroutine(Move());
    }

    private void OnDisable()
    {
        StopCoroutine(MoveRoutine);
    }

    //Stops all movement and begins atack animation
    IEnumerator Attack()
    {
        // This runs as soon as Attack starts, before the pre-attack wait, so Move stops in the
        // same frame it comes within range and cannot start a second Attack.
        StopCoroutine(MoveRoutine); //Stops all movement
        yield return preAttackDelay;
        animator.SetBool("attackmode", true); //Begins animation
    }

    //Activates the buulet shooters to prepare bullets
    public void Reload()
    {
        foreach (var BulletHole in BulletHoles)
        {
            BulletHole.GetComponent<BossBulletShooter>().PrepBullet();
        }
    }

    //Deactivates attack mode in the animator and fires bullets
    public void Shoot()
    {
        animator.SetBool("attackmode", false);
        foreach (var BulletHole in BulletHoles)
        {
            BulletHole.GetComponent<BossBulletShooter>().ShootBossBullet();
        }
        if (!Player.IsDead) SoundManager.instance.SoundFX[10].PlaySFX();
        StartCoroutine(DelayReload());
    }

    //Boss moves towards the player horizontally
    IEnumerator Move()
    {
        // The target is fixed when Move starts: the player's x at that moment and a height 70% up
        // the viewport. The boss does not track the player again until Move is restarted.
        Vector3 targetPos = new Vector3(Player.Body.transform.position.x,
                                        Camera.main.ViewportToWorldPoint(new Vector3(0.5F, 0.7F, 0)).y, 0);

        while (true)
        {
            Vector3 dir = (targetPos - transform.position).normalized;
            transform.Translate(dir * (speed * Time.deltaTime));
            if (Vector2.Distance(targetPos, transform.position) < 2F) StartCoroutine(Attack());
            yield return null;
        }
    }

    //Delays Reload after each time attacked
    IEnumerator DelayReload()
    {
        yield return reloadDelay;
        Reload();
        StartCoroutine(PauseAttack());
    }

    //Delays move until after shooting
    IEnumerator PauseAttack()
    {
        yield return afterAttackDelay;
        MoveRoutine = StartCoroutine(Move());
    }
}
