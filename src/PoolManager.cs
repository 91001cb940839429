/*
 * Keeps one queue of copies per prefab, keyed by the prefab's instance ID, with the copies
 * parented under a holder below this manager. ReuseObject builds a pool of 10 on first use. It
 * always takes the copy at the front and puts it back at the end, so copies come out in a fixed
 * rotation whether or not they are still showing. Each copy handed out is moved, reactivated and
 * told of its reuse if it has a PoolObject.
 */
using UnityEngine;
using System.Collections.Generic;

//Keeps pools of prefab copies and hands them out again in turn
public class PoolManager : MonoBehaviour
{
    Dictionary<int, Queue<GameObject>> poolDictionary = new Dictionary<int, Queue<GameObject>>();

    private static PoolManager _instance;

    public static PoolManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PoolManager>();
            }
            return _instance;
        }
    }

    public void CreatePool(GameObject prefab, int poolSize)
    {
        int poolKey = prefab.GetInstanceID();
        // A second CreatePool for the same prefab does nothing, even with a larger size.
        if (poolDictionary.ContainsKey(poolKey))
        {
            return;
        }

        GameObject poolHolder = new GameObject(prefab.name + " pool");
        poolHolder.transform.parent = transform;
        poolDictionary.Add(poolKey, new Queue<GameObject>());
        for (int i = 0; i < poolSize; i++)
        {
            GameObject newObject = Instantiate(prefab);
            newObject.SetActive(false);
            newObject.transform.parent = poolHolder.transform;
            poolDictionary[poolKey].Enqueue(newObject);
        }
    }

    //Takes the next copy, places it and activates it again, so its OnEnable runs
    public GameObject ReuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        int poolKey = prefab.GetInstanceID();
        if (!poolDictionary.ContainsKey(poolKey))
        {
            CreatePool(prefab, 10);
        }

        // Dequeuing and re-enqueuing rotates the queue: with 10 copies, the eleventh call returns
        // the first copy again, even if it is still active.
        GameObject objectToReuse = poolDictionary[poolKey].Dequeue();
        poolDictionary[poolKey].Enqueue(objectToReuse);

        // Turning the copy off first means SetActive(true) always enables it afresh, even when it
        // was still showing.
        objectToReuse.SetActive(false);
        objectToReuse.transform.position = position;
        objectToReuse.transform.rotation = rotation;
        objectToReuse.SetActive(true);

        PoolObject poolObject = objectToReuse.GetComponent<PoolObject>();
        if (poolObject != null)
        {
            // OnObjectReuse runs after placement and activation, so it sees the new position and
            // rotation.
            poolObject.OnObjectReuse();
        }
        return objectToReuse;
    }
}
