/*
 * Holds this object inside a blob's outline with one SpringJoint2D per outline vertex, each
 * resting at its starting distance. The blob is the object named OBLONG-1; if it is absent nothing
 * is added. OutsideVerts must already be filled by that blob's Start, or no joints are made.
 */
using UnityEngine;

public class FaceJoints : MonoBehaviour {
    private GameObject[] outsideColliders;
    private SpringJoint2D[] springs;
    // Use this for initialization
    void Start () {
        if (GameObject.Find("OBLONG-1") != null)
        {
            outsideColliders = GameObject.Find("OBLONG-1").GetComponent<BlobConfigurator>().OutsideVerts.ToArray();
            for (int i = 0; i < outsideColliders.Length; i++)
            {
                SpringJoint2D SJ2D = gameObject.AddComponent<SpringJoint2D>();
                SJ2D.connectedBody = outsideColliders[i].GetComponent<Rigidbody2D>();
                float distanceToSJ = Vector3.Distance(transform.position, SJ2D.connectedBody.transform.position);
                SJ2D.distance = distanceToSJ;
                SJ2D.dampingRatio = 1f;
                SJ2D.frequency = 10f;
            }
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
