using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Brings enemies in just below the view at intervals, and the boss in boss mode
public class EnemieSpawner : MonoBehaviour
{
    public GameObject[] Enemies;
    public GameObject Boss;
    public float spawnInterval = 2f;
    public int bossHits = 100;
    public int bossHitsIncrement = 50;

    [HideInInspector]
    public List<GameObject> ActiveEnemies = new List<GameObject>();

    private Coroutine SpawnRoutine;

    private static EnemieSpawner _instance;

    public static EnemieSpawner instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EnemieSpawner>();
            }
            return _instance;
        }
    }

    public void StartSpawn()
    {
        //Only a routine that was started can be stopped
        if (SpawnRoutine != null) StopCoroutine(SpawnRoutine);
        SpawnRoutine = StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);
            if (!PathGenerator.bossMode && GameStates.GameStarted)
            {
                SpawnEnemy(Enemies[Random.Range(0, Enemies.Length)]);
            }
        }
    }

    void SpawnEnemy(GameObject prefab)
    {
        GameObject enemy = PoolManager.instance.ReuseObject(prefab, SpawnPosition(), Quaternion.identity);
        ActiveEnemies.Add(enemy);

        EnemyLife life = enemy.GetComponent<EnemyLife>();
        if (life.Arm != null)
        {
            GameObject leftArm = PoolManager.instance.ReuseObject(life.Arm, enemy.transform.position, Quaternion.identity);
            GameObject rightArm = PoolManager.instance.ReuseObject(life.Arm, enemy.transform.position, Quaternion.identity);
            life.AddArms(leftArm, rightArm);
        }
        enemy.GetComponent<Unit>().Follow();
    }

    //A walkable node in the row just below the view, or below the player when there is none
    Vector3 SpawnPosition()
    {
        float bottom = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0)).y;
        float nodeSize = Grid.instance.nodeSize;
        List<Node> candidates = Grid.walkableNodes.FindAll(node => node.worldPosition.y < bottom && node.worldPosition.y >= bottom - nodeSize);
        if (candidates.Count == 0)
        {
            return new Vector3(Player.Body.transform.position.x, bottom - nodeSize, 0);
        }
        return candidates[Random.Range(0, candidates.Count)].worldPosition;
    }

    //Normal spawning stops and the boss comes in at the bottom of the boss room
    public void SpawnBigBoss()
    {
        if (SpawnRoutine != null) StopCoroutine(SpawnRoutine);
        Vector3 position = new Vector3(Player.Body.transform.position.x, PathGenerator.bossRoomBottom, 0);
        GameObject boss = PoolManager.instance.ReuseObject(Boss, position, Quaternion.identity);
        boss.GetComponent<EnemyLife>().SetMaxHits(bossHits);
        ActiveEnemies.Add(boss);
    }

    public void MakeBossHarder()
    {
        bossHits += bossHitsIncrement;
    }
}
