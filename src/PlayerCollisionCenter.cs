/*
 * Plays ground collision particles from a small pool of prebuilt instances and throttles them so
 * at most one effect starts per 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCollisionCenter : MonoBehaviour
{
    public GameObject GroundCollisionParticle;

    List<GameObject> CollisionParticles;
    /// <summary>
    /// Four instances are made in Start; if all are active when a collision arrives, no effect
    /// plays.
    /// </summary>
    int poolSize = 4;
    bool timePassed =true;


    void Start()
    {
        CreatePool();
    }

    void CreatePool()
    {
        CollisionParticles = new List<GameObject>();
        for (int i = 0; i < poolSize; i++)
        {
            GameObject part = Instantiate(GroundCollisionParticle);
            part.SetActive(false);
            CollisionParticles.Add(part);
        }
    }

    /// <summary>
    /// Takes the first inactive instance, moves it to the hit point and plays it; an instance is
    /// reused only once it is inactive again.
    /// </summary>
    void QueryPool(Vector3 collisionPoint)
    {
        for (int i = 0; i < CollisionParticles.Count; i++)
        {
            if (!CollisionParticles[i].activeInHierarchy)
            {
                CollisionParticles[i].transform.position = collisionPoint;
                CollisionParticles[i].SetActive(true);
                CollisionParticles[i].GetComponent<ParticleSystem>().Play();
                break;
            }
        }
    }

    public void OnCollisionVFX(Vector3 vfxPosition)
    {
        if (timePassed)
        {
            QueryPool(vfxPosition);
            StartCoroutine(VFXSkip());
        }
    }

    IEnumerator VFXSkip()
    {
        timePassed = false;
        yield return new WaitForSeconds(0.3f); // skip some vfx so that not all are created 
        timePassed = true;
    }


}
