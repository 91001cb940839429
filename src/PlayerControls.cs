/*
 * Moves the player from the keyboard, on-screen buttons and touch swipes. Every force body gets a
 * constant upward force, bullets are fired through ShootingManager, and sideways pushes come from
 * circle casts that run from a screen edge toward the bottom part. Input is handled only while the
 * player is alive and the game has started. Swipe handling replaces the buttons when
 * useButtonControls is off.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour
{
    public bool canShoot;
    public static bool useButtonControls = true;
    public bool infiniteAmmo;

    private bool autoShoot = true;

    private bool shootButtonPressed;

    private LayerMask rayMask = (1 << 13); // only BodiesWForce layer
    private float rayRadius = 4;
    private Vector2 fingerStartPos = Vector2.zero;
    private float minSwipeDist = 30, maxSwipeTime = 0.15f, fingerStartTime;
    private bool isSwipe = false;

    private float constantYForce = 30;

    private float dashForce = 500;
    public GameObject Bottom;

    private Animator PlayerAnimator;

    public GameObject GameManager;
    private ShootingManager shootingScript;

    void Start()
    {
        shootingScript = GetComponent<ShootingManager>();
        SetPlayerSpeed();
    }

    /// <summary>
    /// Adds a ConstantForce2D to each force body; IncreasePlayerSpeed looks these components up
    /// instead of adding them, so this must run first.
    /// </summary>
    void SetPlayerSpeed()
    {
        foreach (var g in Player.BodiesWForce)
        {
            ConstantForce2D cf = g.AddComponent<ConstantForce2D>();
            cf.force = new Vector2(0, constantYForce);
        }
    }

    /// <summary>
    /// Each call raises the upward force by 10, e.g. 30, then 40, then 50, and applies it to every
    /// force body.
    /// </summary>
    public void IncreasePlayerSpeed()
    {
        constantYForce += 10;
        foreach (var g in Player.BodiesWForce)
        {
           g.GetComponent<ConstantForce2D>().force = new Vector2(0, constantYForce);
        }
    }

    /// <summary>
    /// Does the same as pressing Jump in Update, and also sets shootButtonPressed for manual
    /// shooting.
    /// </summary>
    public void shootButtonDown()
    {
        shootButtonPressed = true;
        Player.Animator.SetFloat("IsDashing", 2);
        PlayerAnimations.instance.PlayerIsDashing();
    }

    public void shootButtonUp()
    {
        shootButtonPressed = false;
        Player.Animator.SetFloat("IsDashing", 0);
        PlayerAnimations.instance.PlayerIsFloating();
    }

    void Update()
    {
        if ((!Player.IsDead)&&(GameStates.GameStarted))
        {

            if (Input.GetButtonDown("Jump"))
            {
                Player.Animator.SetFloat("IsDashing", 2);
                PlayerAnimations.instance.PlayerIsDashing();
            }

            // manual shooting
            if (!autoShoot)
            {
                // In manual mode, shooting repeats every frame while Jump is held or the on-screen
                // button is down.
                if (Input.GetButton("Jump") || shootButtonPressed)
                {
                    shootingScript.ShootBullets();
                }
            }
            else if (autoShoot)
            {
                // With autoShoot on, ShootBullets runs every frame while the player is alive and
                // the game has started.
                shootingScript.ShootBullets();
            }

            if (Input.GetButtonUp("Jump"))
            {
                Player.Animator.SetFloat("IsDashing", 0);
                PlayerAnimations.instance.PlayerIsFloating();
            }

            // The right arrow calls LeftPush, which casts from the left edge and so pushes the
            // player right; the left arrow does the opposite.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                LeftPush();
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                RightPush();
            }

        }

        // This sits outside the alive-and-started test above; CheckSwipes applies the same test
        // itself.
        if (!useButtonControls){
            CheckSwipes();
        }

    }


    /// <summary>
    /// Takes the point on the left screen edge at the bottom part's height and circle-casts with
    /// radius 4 from there toward the bottom part, over exactly the distance between them. Each hit
    /// body gets an impulse along that edge-to-bottom direction, so bodies are pushed to the right.
    /// </summary>
    public void LeftPush()
    {
        Vector3 viewportPos = new Vector3(0, Camera.main.WorldToViewportPoint(Bottom.transform.position).y, -10);
        Vector2 pos = new Vector2(Camera.main.ViewportToWorldPoint(viewportPos).x, Camera.main.ViewportToWorldPoint(viewportPos).y);
        Vector2 posFrom = Bottom.transform.position - Camera.main.ViewportToWorldPoint(viewportPos);
        float dist = Vector2.Distance(Bottom.transform.position, pos);

        RaycastHit2D[] rayHit = Physics2D.CircleCastAll(pos, rayRadius, posFrom, dist, rayMask);

        foreach (var h in rayHit)
        {
            // applying extra force
            h.collider.GetComponent<Rigidbody2D>().AddForce(posFrom.normalized * dashForce * Time.fixedDeltaTime, ForceMode2D.Impulse);
        }

        PlayMovementSound();
    }

    /// <summary>
    /// Mirrors LeftPush from the right screen edge, so hit bodies are pushed to the left.
    /// </summary>
    public void RightPush()
    {
        Vector3 viewportPos = new Vector3(1, Camera.main.WorldToViewportPoint(Bottom.transform.position).y, -10);
        Vector2 pos = new Vector2(Camera.main.ViewportToWorldPoint(viewportPos).x, Camera.main.ViewportToWorldPoint(viewportPos).y);
        Vector2 posFrom = Bottom.transform.position - Camera.main.ViewportToWorldPoint(viewportPos);
        float dist = Vector2.Distance(Bottom.transform.position, pos);

        RaycastHit2D[] rayHit = Physics2D.CircleCastAll(pos, rayRadius, posFrom, dist, rayMask);


        foreach (var h in rayHit)
        {
            // applying extra force
            h.collider.GetComponent<Rigidbody2D>().AddForce(posFrom.normalized * dashForce * Time.fixedDeltaTime, ForceMode2D.Impulse);
        }

        PlayMovementSound();

    }

    void PlayMovementSound()
    {
        SoundManager.instance.SoundFX[7].PlaySFX();
    }

    void CheckSwipes()
    {
        // Only single-touch input counts; two or more fingers are ignored.
        if (GameStates.GameStarted && Input.touchCount > 0 && Input.touchCount < 2 && (!Player.IsDead))
        {
            foreach (var touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        isSwipe = true; // whenever a touch is detected stores whether is swipe and starttime and starting post
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;
                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;
                    case TouchPhase.Ended:
                        float gestureTime = Time.time - fingerStartTime;
                        float gestureDistance = (touch.position - fingerStartPos).magnitude;

                        // A swipe takes under 0.15 seconds and covers more than 30 pixels.
                        if (isSwipe && gestureTime < maxSwipeTime && gestureDistance > minSwipeDist)// make sure is swipe incase, swipe time & distance
                        {                          
                            Vector2 direction = touch.position - fingerStartPos;
                            Vector2 swipeType = Vector2.zero;

                            // The larger axis decides the swipe type, e.g. a move of (50, 20)
                            // pixels gives (1, 0), a right swipe. Vertical swipes are classified
                            // but trigger nothing.
                            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                            {
                                swipeType = Vector2.right * Mathf.Sign(direction.x);
                            }
                            else
                            {
                                swipeType = Vector2.up * Mathf.Sign(direction.y);
                            }

                            //right
                            if (swipeType.x != 0)
                            {
                                // A right swipe pushes right through LeftPush; a left swipe pushes
                                // left through RightPush.
                                if (swipeType.x > 0)
                                {
                                    LeftPush();
                                }

                                // left
                                else
                                {
                                    RightPush();
                                }

                            }
                        }
                        break;
                    case TouchPhase.Stationary:
                        // A finger held still fires only in manual mode.
                        if ((!Player.IsDead)&&(!autoShoot))
                        {
                            shootingScript.ShootBullets();
                        }
                        break;
                    case TouchPhase.Moved:
                        // Any finger movement clears the shared dashing flag in PlayerStates.
                        PlayerStates.isDashing = false;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
