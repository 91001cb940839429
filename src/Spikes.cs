using UnityEngine;

public class Spikes : MonoBehaviour
{
    //When player collides it disables the player's joints and calls their death method
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Only body colliders kill; other player parts touching spikes are ignored.
        if (coll.gameObject.tag == "BlobCollider")
        {
            GameObject TentCol = coll.gameObject;
            DistanceJoint2D dJoint = TentCol.GetComponent<DistanceJoint2D>();

            // All joints on the touched part are turned off before Death so it separates from the
            // body.
            foreach (var hJoint in TentCol.GetComponents<HingeJoint2D>())
            {
                hJoint.enabled = false;
            }
            if (dJoint != null) dJoint.enabled = false;
            Player.Body.GetComponent<PlayerDeath>().Death();
        }
    }
}
