using UnityEngine;
using System;

/* Represents a node on the grid
 * Basically every node in the grid is 3x3 tile area
 * 3x3 because! In order for the player to be able to pass the passage there has to be 2x2 tile empty space
 * Also because top and bottom nodes need to be aligned next to each other 
 * */
public class Node : IHeapItem<Node> {

    public IntVector2 coordinates;
    public int cellTileMask;
    public int cellDirection;
    public GameObject tilePrefab;
    public bool isInUse;

    public bool walkable;
    public Vector3 worldPosition;
    public int gridX;
    public int gridY;
    public int gCost;
    public int hCost;
    public Node parent;
    int heapIndex;

    /// <summary>
    /// coordinates starts as a copy of gridX and gridY; setCell in PathGenerator may later
    /// overwrite it.
    /// </summary>
    public Node(bool _walkable, Vector3 _worldPosition, int _gridX, int _gridY) {
        walkable = _walkable;
        worldPosition = _worldPosition;
        gridX = _gridX;
        gridY = _gridY;

        coordinates.x = gridX;
        coordinates.y = gridY;
    }

    public void Reset()
    {
        isInUse = false;
        RemoveTile();
    }

    /// <summary>
    /// Deactivates instead of destroying, so the pooled tile can be used again; clearing the
    /// reference makes a second call do nothing.
    /// </summary>
    public void RemoveTile()
    {
        if (tilePrefab != null)
        {
            tilePrefab.SetActive(false);
            tilePrefab = null;
        }
    }

    //Used for pathfinding. GCost represents distance from starting node
    //H cost represnts distance to the target node.
    //A star pathfinding picks the path with the lowest f cost.
    public int fCost
    {
        get
        {
            return gCost + hCost;
        }
    }

    public int HeapIndex {
        get {
            return heapIndex;
        }
        set {
            heapIndex = value;
        }
    }

    /// <summary>
    /// Negated so a lower fCost counts as greater, with ties going to the lower hCost: an fCost of
    /// 10 beats 12.
    /// </summary>
    public int CompareTo(Node nodeToCompare) {
        int compare = fCost.CompareTo(nodeToCompare.fCost);
        if (compare == 0) {
            compare = hCost.CompareTo(nodeToCompare.hCost);
        }
        return -compare;
    }
}
