/*
 * Latches this part of a CircleEnemyAttack body onto the player. On the first contact with the
 * PlayerColliders layer it stops the Body's following, starts BlowUp and pins itself to the hit
 * rigidbody with a zero-length DistanceJoint2D that breaks at Unit.breakForce. Two things call
 * JointBreak: a check every 0.5 seconds that finds the player more than 7 units from Body, or the
 * joint breaking. JointBreak stops the check, points the Body back at the player and removes the
 * joint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlapCollision : MonoBehaviour
{
    public GameObject Body;

    private DistanceJoint2D dJoint;
    private Unit unitScript;

    Coroutine distanceRoutine;

    WaitForSeconds checkInterval;

    private void OnEnable()
    {
        checkInterval = new WaitForSeconds(0.5F);
        // A joint left from an earlier attachment is removed so the part can latch again after
        // reuse, because the collision check refuses to add a second joint.
        if (GetComponent<DistanceJoint2D>()) Destroy(GetComponent<DistanceJoint2D>());
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("PlayerColliders") && gameObject.GetComponent<DistanceJoint2D>() == null && Body != null)
        {
            unitScript = Body.GetComponent<Unit>();
            unitScript.StopFollow();
            unitScript.disableFollow = true;
            Body.GetComponent<CircleEnemyAttack>().BlowUp();
            dJoint = gameObject.AddComponent<DistanceJoint2D>();
            dJoint.connectedBody = coll.gameObject.GetComponent<Rigidbody2D>();
            dJoint.distance = 0;
            dJoint.breakForce = unitScript.breakForce;
            dJoint.autoConfigureDistance = false;
            distanceRoutine = StartCoroutine(DistanceCheck());
        }
    }

    IEnumerator DistanceCheck()
    {
        while (true)
        {
            if (Body != null)
            {
                float distance = Vector3.Distance(Player.Body.transform.position, Body.transform.position);
                if (distance > 7)
                {
                    JointBreak();
                }
            }
            yield return checkInterval;
        }
    }

    void JointBreak()
    {
        if (distanceRoutine != null) StopCoroutine(distanceRoutine);
        if (Body != null)
        {
            unitScript = Body.GetComponent<Unit>();
            unitScript.disableFollow = false;
            unitScript.PathfindingTarget = Unit.Target.Player;
        }
        Destroy(dJoint);
    }

    private void OnJointBreak2D()
    {
        JointBreak();
    }
}
