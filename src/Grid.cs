using UnityEngine;
using System.Collections.Generic;

//Holds the level's nodes. It lays the rows chunk by chunk as the player climbs
//and hands each new chunk to PathGenerator, seeded at the exits of the last one.
public class Grid : MonoBehaviour
{
    public static List<Node> walkableNodes;
    public static int walkableNodesInLastChunk;

    public List<Node> grid;
    public int gridSizeX = 15;
    public int gridSizeY;

    //Tile prefabs in TileMaskSetter's key order (0 to 46)
    public GameObject[] TilePrefabs;
    public int chunkRows = 20;
    public float nodeSize = 3f;
    //A new chunk is laid when the player gets this close to the top of the laid rows
    public float generateDistance = 80f;

    private List<GameObject>[] tilePools;
    private GameObject tilePoolFolder;
    private PathGenerator pathGen;
    private PickupSpawner pickups;
    private bool chunkDone;

    private static Grid _instance;

    public static Grid instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Grid>();
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        pathGen = GetComponent<PathGenerator>();
        pickups = GetComponent<PickupSpawner>();
        PathGenerator.OnChunkDone += ChunkDone;
        PathGenerator.OnChunkDone += pickups.SpawnAmmo;
    }

    void OnDisable()
    {
        PathGenerator.OnChunkDone -= ChunkDone;
        PathGenerator.OnChunkDone -= pickups.SpawnAmmo;
    }

    void Start()
    {
        grid = new List<Node>();
        walkableNodes = new List<Node>();
        gridSizeY = 0;
        PathGenerator.genCount = 0;
        tilePoolFolder = new GameObject("Tile Pool Folder");
        tilePools = new List<GameObject>[TilePrefabs.Length];
        for (int i = 0; i < TilePrefabs.Length; i++)
        {
            tilePools[i] = new List<GameObject>();
        }

        LayRows();
        pathGen.Generate(new List<IntVector2> { new IntVector2(gridSizeX / 2, 0) });
    }

    void Update()
    {
        if (chunkDone && Player.Body.transform.position.y + generateDistance > gridSizeY * nodeSize)
        {
            chunkDone = false;
            int firstRow = gridSizeY;
            LayRows();
            List<IntVector2> seeds = new List<IntVector2>();
            foreach (int x in pathGen.lastTileXPositions)
            {
                seeds.Add(new IntVector2(x, firstRow));
            }
            pathGen.Generate(seeds);
        }
    }

    void ChunkDone()
    {
        chunkDone = true;
    }

    //Adds one chunk of unwalkable rows on top of the grid, row by row
    void LayRows()
    {
        for (int y = gridSizeY; y < gridSizeY + chunkRows; y++)
        {
            for (int x = 0; x < gridSizeX; x++)
            {
                Vector3 worldPosition = new Vector3((x - gridSizeX / 2) * nodeSize, y * nodeSize, 0);
                grid.Add(new Node(false, worldPosition, x, y));
            }
        }
        gridSizeY += chunkRows;
    }

    //An inactive tile of the key's prefab, a new one when all of them are in use
    public GameObject pooledTilePrefab(int key)
    {
        foreach (GameObject tile in tilePools[key])
        {
            if (!tile.activeSelf)
            {
                return tile;
            }
        }

        GameObject newTile = Instantiate(TilePrefabs[key]);
        newTile.SetActive(false);
        newTile.transform.parent = tilePoolFolder.transform;
        tilePools[key].Add(newTile);
        return newTile;
    }

    //The walkable node nearest the position, among those that suit when a test is given
    public static Node ClosestWalkableNode(Vector3 worldPosition, System.Predicate<Node> suits = null)
    {
        Node closest = null;
        float closestDistance = float.MaxValue;
        foreach (Node node in walkableNodes)
        {
            float distance = Vector2.Distance(node.worldPosition, worldPosition);
            if (distance < closestDistance && (suits == null || suits(node)))
            {
                closestDistance = distance;
                closest = node;
            }
        }
        return closest;
    }
}
