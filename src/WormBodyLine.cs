/*
 * Keeps a LineRenderer drawn through a chain of body parts and restores the chain's starting
 * layout. Awake records each part's local position. OnEnable puts them back with zero rotation and
 * makes every part but the last physics-driven, while ResetPhysics stops and freezes all of them.
 */
using UnityEngine;

public class WormBodyLine : MonoBehaviour
{
    public GameObject[] BodyParts;
    public LineRenderer Line;
    Vector3[] BodyPositions;

    void Awake()
    {
        BodyPositions = new Vector3[BodyParts.Length];
        for (int i = 0; i < BodyParts.Length; i++)
        {
            BodyPositions[i] = BodyParts[i].transform.localPosition;
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < BodyParts.Length; i++)
        {
            BodyParts[i].transform.localPosition = BodyPositions[i];
            BodyParts[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
            if (i < BodyParts.Length - 1)
            {
                BodyParts[i].GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
    }

    public void ResetPhysics()
    {
        foreach (var part in BodyParts)
        {
            Rigidbody2D rb2 = part.GetComponent<Rigidbody2D>();
            rb2.angularVelocity = 0;
            rb2.velocity = Vector2.zero;
            rb2.isKinematic = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < BodyParts.Length; i++)
            Line.SetPosition(i, BodyParts[i].transform.position);
    }
}
