/*
 * Places an arm at a world offset from a body and joins it there with a hinge joint. One joint is
 * reused across connections: DisconnectArm only clears and disables it, so it must follow a
 * ConnectArm.
 */
using UnityEngine;

//An enemy's arm, joined to its body while connected
public class ArmScript : MonoBehaviour
{
    private HingeJoint2D joint;

    public void ConnectArm(GameObject body, Vector2 offset)
    {
        // The offset is in world space: a body at (2, 5) with offset (-1, 0) puts the arm at (1,
        // 5).
        transform.position = body.transform.position + (Vector3)offset;
        if (joint == null)
        {
            joint = gameObject.AddComponent<HingeJoint2D>();
        }
        joint.connectedBody = body.GetComponent<Rigidbody2D>();
        joint.enabled = true;
    }

    public void DisconnectArm()
    {
        joint.connectedBody = null;
        joint.enabled = false;
    }
}
