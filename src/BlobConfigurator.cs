/*
 * Builds a soft-body blob whose mesh vertices follow child physics objects. Start pairs mesh
 * vertex i with the i-th child tagged BlobCollider, takes vertex 0 as the centroid and the rest as
 * the outline, draws that outline as a closed LineRenderer, and ties each left outline vertex to a
 * right one with a SpringJoint2D. DrawBlob then runs every 0.02 s, copying the children's
 * positions back into the mesh and the line, so physics moves the children and the mesh follows.
 * The mesh's vertex order must match the order of the tagged children.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlobConfigurator : MonoBehaviour {
    private Mesh blobMesh;
    private Vector3[] meshVerts;
    private List<GameObject> allVerts = new List<GameObject>();
    public List<GameObject> OutsideVerts = new List<GameObject>();
    private List<GameObject> LeftVerts = new List<GameObject>();
    private List<GameObject> RightVerts = new List<GameObject>();
    /// <summary>
    /// Rest length of each left-right spring, in the same order as LeftVerts.
    /// </summary>
    private List<float> InitialDistances = new List<float>();
    public GameObject centroid, Face;
    public Slider slider;


    /// <summary>
    /// Starts false; Update flips it on a left click only while it is true, then applies the new
    /// value to every child's Rigidbody2D.
    /// </summary>
    bool areKinematic;

    private LineRenderer line;
    private int linePoints;
    public Material lineMaterial;

    void Start()
    {
        OutsideVerts.Clear();
        blobMesh = gameObject.GetComponent<MeshFilter>().mesh;
        meshVerts = blobMesh.vertices;
        // Children come in sibling order, so there must be at least as many tagged children as
        // mesh vertices, ordered like the vertices, or the loop below indexes past allVerts.
        foreach (Transform child in transform)
        {
            if (child.tag == "BlobCollider")
            {
                allVerts.Add(child.gameObject);
            }
        }

        for (int i = 0; i < meshVerts.Length; i++)
        {
            allVerts[i].transform.localPosition = meshVerts[i];
            // Vertex 0 becomes the centroid and the outline holds the rest; a 9-vertex mesh gives
            // 8 outline vertices and, below, 9 line points.
            if (i < 1)
            {
                centroid = allVerts[i];
            } else
            {
                OutsideVerts.Add(allVerts[i]);
            }
        }

        // White with alpha 0, so the line starts fully transparent.
        Color tempColor = new Color(1f,1f,1f, 0f);
        line = gameObject.AddComponent<LineRenderer>();
        linePoints = OutsideVerts.Count + 1; //In order to connect to itself one last time
        line.positionCount = linePoints; //We will have as many points in the positions as ouside verts, extra is added to close the circle back to the first in the loop
        line.startWidth = 0.08f;
        line.endWidth = 0.08f;
        line.material = lineMaterial;
        line.startColor = tempColor;
        line.endColor = tempColor;
        for (int i = 0; i < linePoints; i++)
        {
            if (i == linePoints - 1)
            {
                line.SetPosition(i, new Vector3(OutsideVerts[0].transform.position.x, OutsideVerts[0].transform.position.y, -0.2f));
            } else
            {
                line.SetPosition(i, new Vector3(OutsideVerts[i].transform.position.x, OutsideVerts[i].transform.position.y, -0.2f));
            }
        }

        for (int i = 0; i < OutsideVerts.Count; i++)
        {
            // Measured in the centroid's local space, so left and right follow the centroid's
            // rotation.
            Vector3 determinationVec = centroid.transform.InverseTransformPoint(OutsideVerts[i].transform.position);
            if (determinationVec.x < 0f)
            {
                LeftVerts.Add(OutsideVerts[i]);
            } else if (determinationVec.x > 0f)
            {
                RightVerts.Add(OutsideVerts[i]);
            } else
            {
                //Vertices on the centroid's vertical axis are left out
            }
        }

        for (int i = 0; i < LeftVerts.Count; i++)
        {
            SpringJoint2D SJ2D = LeftVerts[i].AddComponent<SpringJoint2D>();
            // Left i is joined to right count-1-i, so left 0 meets the last right vertex; with 4
            // on each side, left 3 meets right 0. LeftVerts must not outnumber RightVerts.
            SJ2D.connectedBody = RightVerts[(RightVerts.Count - 1) - i].GetComponent<Rigidbody2D>();
            float distanceToSJ = Vector3.Distance(SJ2D.gameObject.transform.position, SJ2D.connectedBody.transform.position);
            InitialDistances.Add(distanceToSJ);
            // The rest length is the starting distance, so the springs hold the initial shape
            // instead of pulling it in.
            SJ2D.distance = distanceToSJ;
            SJ2D.dampingRatio = 0.5f;
            SJ2D.frequency = 8f;
        }
        // Called by name every 0.02 s from the first frame, not tied to the frame rate.
        InvokeRepeating("DrawBlob", 0f, 0.02f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && areKinematic)
        {
            areKinematic = !areKinematic;
            foreach (GameObject vert in allVerts)
            {
                vert.GetComponent<Rigidbody2D>().isKinematic = areKinematic;
            }
        }
    }

    private void DrawBlob()
    {
        if (blobMesh != null)
        {
            for (int i = 0; i < meshVerts.Length; i++)
            {
                // Local positions match the mesh's local space because the colliders are children
                // of this object; z is forced to 0 to keep the mesh flat.
                meshVerts[i] = new Vector3(allVerts[i].transform.localPosition.x, allVerts[i].transform.localPosition.y, 0);
            }
        }
        blobMesh.vertices = meshVerts;
        // Bounds are refreshed so culling uses the deformed shape.
        blobMesh.RecalculateBounds();


        // Same closed loop as in Start: the extra last point repeats outline vertex 0.
        for (int i = 0; i < linePoints; i++)
        {
            if (i == linePoints - 1)
            {
                line.SetPosition(i, new Vector3(OutsideVerts[0].transform.position.x, OutsideVerts[0].transform.position.y, -0.2f));
            }
            else
            {
                line.SetPosition(i, new Vector3(OutsideVerts[i].transform.position.x, OutsideVerts[i].transform.position.y, -0.2f));
            }
        }
    }
}
