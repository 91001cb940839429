/*
 * Keeps path requests in a static queue, and Update answers each with an A* search over
 * Grid.instance's nodes. The search holds open nodes in a Heap and finished ones in a HashSet,
 * tries all eight neighbours, and prices moves with GetDistance. Costs and parents stay on the
 * shared nodes between searches and are overwritten as a search reaches them. Each callback gets
 * the waypoints and whether there were any.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//Takes path requests and answers each one on the next frame with an A* search over Grid's walkable nodes
public class PathRequestManager : MonoBehaviour
{
    struct PathRequest
    {
        public Vector3 pathStart;
        public Vector3 pathEnd;
        public Action<Vector3[], bool> callback;
    }

    /// <summary>
    /// The queue is static, so RequestPath works without an instance, and OnEnable clears requests
    /// left from before.
    /// </summary>
    static Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();

    public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool> callback)
    {
        pathRequestQueue.Enqueue(new PathRequest { pathStart = pathStart, pathEnd = pathEnd, callback = callback });
    }

    void OnEnable()
    {
        pathRequestQueue.Clear();
    }

    //Requests made while answering wait for the next frame
    void Update()
    {
        for (int i = pathRequestQueue.Count; i > 0; i--)
        {
            PathRequest request = pathRequestQueue.Dequeue();
            Vector3[] waypoints = FindPath(request.pathStart, request.pathEnd);
            // Success means a non-empty list. If start and target fall on the same node, the
            // result is empty and the flag false, because RetracePath leaves out the start node.
            request.callback(waypoints, waypoints.Length > 0);
        }
    }

    //The waypoints from the node after the start's to the end's; empty when no way exists
    public static Vector3[] FindPath(Vector3 startPos, Vector3 targetPos)
    {
        Grid grid = Grid.instance;
        // Both ends snap to the nearest walkable node, and a null for either gives an empty result
        // at once.
        Node startNode = Grid.ClosestWalkableNode(startPos);
        Node targetNode = Grid.ClosestWalkableNode(targetPos);
        if (startNode == null || targetNode == null)
        {
            return new Vector3[0];
        }

        // The heap's capacity is the node count, which is enough because each node enters the open
        // set at most once per search.
        Heap<Node> openSet = new Heap<Node>(grid.grid.Count);
        HashSet<Node> closedSet = new HashSet<Node>();
        // Only the start's costs are reset. Every other node's gCost and parent are written when
        // it is first reached, so values from an earlier search are never read.
        startNode.gCost = 0;
        startNode.hCost = GetDistance(startNode, targetNode);
        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            Node currentNode = openSet.RemoveFirst();
            closedSet.Add(currentNode);

            if (currentNode == targetNode)
            {
                return RetracePath(startNode, targetNode);
            }

            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    int checkX = currentNode.gridX + x;
                    int checkY = currentNode.gridY + y;
                    // This skips the node itself and any neighbour off the grid's edges, leaving
                    // up to eight.
                    if ((x == 0 && y == 0) || checkX < 0 || checkX >= grid.gridSizeX || checkY < 0 || checkY >= grid.gridSizeY)
                    {
                        continue;
                    }

                    // Nodes are stored row by row, so (x, y) is at y × gridSizeX + x; on a grid 10
                    // wide, (3, 2) is slot 23.
                    Node neighbour = grid.grid[checkY * grid.gridSizeX + checkX];
                    if (!neighbour.walkable || closedSet.Contains(neighbour))
                    {
                        continue;
                    }

                    int newCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbour);
                    bool inOpenSet = openSet.Contains(neighbour);
                    // A neighbour is written when first seen or when this route is cheaper. Its
                    // hCost stays the same, so a lower gCost can only raise its priority, which
                    // UpdateItem's upward sift handles.
                    if (!inOpenSet || newCostToNeighbour < neighbour.gCost)
                    {
                        neighbour.gCost = newCostToNeighbour;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;
                        if (!inOpenSet)
                        {
                            openSet.Add(neighbour);
                        }
                        else
                        {
                            openSet.UpdateItem(neighbour);
                        }
                    }
                }
            }
        }
        return new Vector3[0];
    }

    static Vector3[] RetracePath(Node startNode, Node endNode)
    {
        List<Vector3> waypoints = new List<Vector3>();
        Node currentNode = endNode;
        while (currentNode != startNode)
        {
            waypoints.Add(currentNode.worldPosition);
            currentNode = currentNode.parent;
        }
        // Reversing puts the parent chain, walked back from the end, into travel order.
        waypoints.Reverse();
        return waypoints.ToArray();
    }

    //Straight steps cost 10, diagonal ones 14
    static int GetDistance(Node nodeA, Node nodeB)
    {
        int dstX = Mathf.Abs(nodeA.gridX - nodeB.gridX);
        int dstY = Mathf.Abs(nodeA.gridY - nodeB.gridY);
        // The shorter axis is covered diagonally and the rest straight, so (0, 0) to (3, 1) costs
        // 14 × 1 + 10 × 2 = 34.
        if (dstX > dstY)
        {
            return 14 * dstY + 10 * (dstX - dstY);
        }
        return 14 * dstX + 10 * (dstY - dstX);
    }
}
