/*
 * Keeps a ragdoll player built from child rigidbodies and joints. Awake copies its inspector
 * references into static fields so other scripts can reach the parts directly, and it saves the
 * local pose of every child. ResetPlayerPosition restores that pose with physics frozen.
 * EnablePhysics releases the bodies and calls KickBack for a short time. Costumes are groups of
 * named child objects that are switched on and off together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public static GameObject Body;
    public static GameObject PlayerTop;
    public static GameObject[] AnchorBodies;
    public static GameObject[] BodiesWForce;
    public static GameObject[] LeftArm;
    public static GameObject[] RightArm;
    public static Animator Animator;
    public static CostumeObject ActiveCostume;
    public CostumeObject[] AvailableCostumes;

    /// <summary>
    /// Cleared in OnEnable; PlayerControls reads it to stop input while the player is dead.
    /// </summary>
    public static bool IsDead;


    public GameObject centroid;
    public GameObject _Top;
    public GameObject[] ForceBodies;
    public GameObject[] anchorBodies;
    public GameObject[] leftArm, rightArm;

    private static Transform[] playerParts;
    private static Vector3[] playerPartsPositions;
    private static Quaternion[] playerPartsRotations;

    private static Transform _thisTransform;

    private static Player _instance;

    /// <summary>
    /// Seconds that PushStart keeps calling KickBack; set to 0.4 in Awake.
    /// </summary>
    private float pushStartTime;

    private void OnEnable()
    {
        IsDead = false;
    }
    /// <summary>
    /// Finds the first Player in the scene and caches it; returns null, and searches again on the
    /// next call, if none exists.
    /// </summary>
    public static Player instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Player>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        Animator = GetComponent<Animator>();
        Body = centroid;
        PlayerTop = _Top;
        BodiesWForce = ForceBodies;
        AnchorBodies = anchorBodies;
        LeftArm = leftArm;
        RightArm = rightArm;

        _thisTransform = transform;

        // ResetPlayerPosition indexes the arrays filled here, so this must run before any reset.
        SavePlayerPositions();
        pushStartTime = 0.4f;
    }

    void SavePlayerPositions()
    {


        // Includes this object's own transform as well as every descendant, in hierarchy order.
        playerParts = gameObject.GetComponentsInChildren<Transform>();
        playerPartsPositions = new Vector3[playerParts.Length];
        playerPartsRotations = new Quaternion[playerParts.Length];

        for (int i = 0; i < playerParts.Length; i++)
        {
            playerPartsPositions[i] = playerParts[i].localPosition;
            playerPartsRotations[i] = playerParts[i].localRotation;
        }
    }

    public void EnablePhysics()
    {
        for (int i = 0; i < playerParts.Length; i++)
        {
            if (playerParts[i].GetComponent<Rigidbody2D>())
            {
                playerParts[i].GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }

        StartCoroutine(PushStart());
    }

    /// <summary>
    /// Calls KickBack once per frame until pushStartTime seconds of frame time have passed, e.g.
    /// about 24 frames at 60 fps for 0.4 s.
    /// </summary>
    IEnumerator PushStart()
    {
        float elapsedTime = 0;

        while (elapsedTime < pushStartTime)
        {
            Body.GetComponent<ShootingManager>().KickBack();
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Restores the saved pose by index, so it relies on the child hierarchy keeping the same order
    /// and count. Bodies are made kinematic so physics cannot move parts while they are placed, and
    /// every hinge, spring and distance joint is re-enabled.
    /// </summary>
    public static void ResetPlayerPosition(Vector3 spawnPos)
    {
        for (int i = 0; i < playerParts.Length; i++)
        {
            GameObject thisPart = playerParts[i].gameObject;

            if (thisPart.GetComponent<Rigidbody2D>())
            {
                thisPart.GetComponent<Rigidbody2D>().isKinematic = true;
            }

            HingeJoint2D[] hinges = thisPart.GetComponents<HingeJoint2D>();
            foreach (var h in hinges)
            {
                h.enabled = true;
            }

            SpringJoint2D[] springs = thisPart.GetComponents<SpringJoint2D>();
            foreach (var s in springs)
            {
                s.enabled = true;
            }
            DistanceJoint2D[] distJoints = thisPart.GetComponents<DistanceJoint2D>();
            foreach (var dj in distJoints)
            {
                dj.enabled = true;
            }

            playerParts[i].localPosition = playerPartsPositions[i];
            playerParts[i].localRotation = playerPartsRotations[i];
        }
        Animator.SetFloat("PlayerDied", 0);
        _thisTransform.position = spawnPos;
    }

    /// <summary>
    /// The previous costume is hidden first so only one costume shows; each element is looked up
    /// among the descendants by its name, and animations are set up again for the new parts.
    /// </summary>
    public void ActivateCostume(int costumeIndex =0)
    {
        // Deactivates current costume before/if it's called
        DeActivateCostume();

        ActiveCostume = AvailableCostumes[costumeIndex];

        foreach (GameObject costumeElement in ActiveCostume.CostumeElements)
        {
            transform.FindDeepChild(costumeElement.name).gameObject.SetActive(true);
        }
        PlayerAnimations.instance.InitPlayerAnimations();
    }

    public void DeActivateCostume()
    {
        if (ActiveCostume != null)
        {
            foreach (var costumeElement in ActiveCostume.CostumeElements)
            {
                transform.FindDeepChild(costumeElement.name).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keys 1 to 5 select costumes at indices 0 to 4.
    /// </summary>
    void Update()
    {
        // Switch costume with keyboard numbers
        if (Input.GetKeyDown("1")) { ActivateCostume(0); }
        if (Input.GetKeyDown("2")) { ActivateCostume(1); }
        if (Input.GetKeyDown("3")) { ActivateCostume(2); }
        if (Input.GetKeyDown("4")) { ActivateCostume(3); }
        if (Input.GetKeyDown("5")) { ActivateCostume(4); }
    }
}
