using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//navigates the 2D array, creating passable path in the middle of the field
//Because the grid is 15 nodes wide, the path has to pretty much start from the middle
public class PathGenerator : MonoBehaviour
{
 
    List<Node> walkableNodes;

    /// <summary>
    /// These statics are shared by every instance. OnEnable resets the boss fields but not
    /// pathCount, seedsPerPath or genCount.
    /// </summary>
    public static int pathCount = 1; //how many parts the path should be split into before converging (1 or 2 now. If I'll add 3rd one then the world generating will break ofcourse)
    public static int seedsPerPath = 2;
    public static bool bossMode = false;
    public static float bossRoomBottom = 0; // to know where to spawn shadows
    public static int roomLenght = 0; // how many times consecutively the boss room has been generated

    List<Node> grid;
    int gridSizeX;
    int gridSizeY;

    public int pathMinX;
    public int pathMaxX;

    public List<int> lastTileXPositions;

    int prevDirection;
    public List<List<Node>> ActivePaths;
    public static int genCount;

    List<int> directionIndexes = new List<int> { 0, 1, 2 };
    int maxSteps = 3; //maximum number of steps in the same direction
    int curSteps = 1; //how many steps in the same direction it has already attempted
    List<List<int>> pathEdges; // min and max edges from which the path can be generated
    bool shouldGenerate = true;
    int direction;

    List<IntVector2> possibleDirections = new List<IntVector2> {
			new IntVector2(0, 1), //up
			new IntVector2(1, 0), //right
			new IntVector2(-1, 0) //left
        };

    public delegate void ChunkDoneAction();
    public static event ChunkDoneAction OnChunkDone;

    public bool ContainsCoordinates(IntVector2 coordinate)
    {
        return coordinate.x >= 0 && coordinate.x < gridSizeX && coordinate.y >= 0 && coordinate.y < gridSizeY;
    }

    /// <summary>
    /// Accepts x in the half-open range [min, max) and any row of the grid; the defaults allow x 12
    /// to 15.
    /// </summary>
    bool SuitablePathCoordinate (IntVector2 coordinate, int min = 12, int max = 16) {
        return coordinate.x >= min && coordinate.x < max && coordinate.y >= 0 && coordinate.y < gridSizeY;
    }

    public Node GetCell (IntVector2 coordinates)
    {
        // Linear search over the whole grid for every lookup; gives null when no node matches.
        return grid.Find(cell => { return (cell.gridX == coordinates.x && cell.gridY == coordinates.y); });
    }

    Node workNode;
    Node currentCell;
    Node neighbor;
    Node diagonalNeighbor;

    /// <summary>
    /// Coordinates must lie on the grid, because the found node is used directly. Seeds keep the
    /// default direction 999, while steps store 0, 1 or 2.
    /// </summary>
    Node setCell (IntVector2 coordinates, int direction = 999) {
        workNode = GetCell(coordinates);
        workNode.coordinates = coordinates;
        workNode.cellDirection = direction;
        return workNode;
    }

    //starts the gnereating process
    public void Generate(List<IntVector2> seedPositions)
    {

        // Only a pathCount of 1 or 2 sets pathEdges. Each pair is the half-open x range one path
        // may use: 6 to 8 for one path, or 3 to 7 and 8 to 10 for two.
        if (pathCount == 1)
        {
            pathEdges = new List<List<int>> {
                new List<int> {6, 9}
            };
        }
        if (pathCount == 2)
        {
            pathEdges = new List<List<int>> {
                new List<int> {3, 8},
                new List<int> {8, 11}
            };
        }

        // The work is spread over several frames, and OnChunkDone marks its end.
        StartCoroutine(GenerateRoutine(seedPositions, bossMode));

    }

    TileMaskSetter tilePool;

    private void Start()
    {
        tilePool = GetComponent<TileMaskSetter>();
    }

    private void OnEnable()
    {
        bossMode = false;
        roomLenght = 0;
        bossRoomBottom = 0;
    }

    IEnumerator GenerateRoutine (List<IntVector2> seedPositions, bool _bossmode = false) {

        grid = Grid.instance.grid;
        gridSizeX = Grid.instance.gridSizeX;
        gridSizeY = Grid.instance.gridSizeY;
        walkableNodes = Grid.walkableNodes;

        // Outer bounds of all paths together: 6 and 9 for one path, 3 and 11 for two.
        pathMinX = pathEdges[0][0]; 
        pathMaxX = pathEdges.Last()[1]; 
        lastTileXPositions = new List<int>();
        ActivePaths = new List<List<Node>>();
        // Per-chunk counter, restarted before any cell is marked.
        Grid.walkableNodesInLastChunk = 0;

        //path generation is different in boss mode (boss mode is when a boss is spawned instead of usual shadows)
        if (!_bossmode) {

            for (int a = 0; a < pathCount; a++) {

                List<Node> activeCells = new List<Node>();
                ActivePaths.Add(activeCells);
                int lastTileXPosition = 0;

                //first generation step
                if (seedsPerPath == 1) {

                    DoFirstGenerationStep(activeCells, seedPositions[a]);
                    DoFirstGenerationStep(activeCells, new IntVector2(seedPositions[a].x, seedPositions[a].y + 1));

                } else if (seedsPerPath == 2) {

                    for (int b = 0; b < seedPositions.Count; b++) {

                        DoFirstGenerationStep(activeCells, seedPositions[b]);
                        DoFirstGenerationStep(activeCells, new IntVector2(seedPositions[b].x, seedPositions[b].y + 1));
                    }
                }


                // A step clears shouldGenerate when it reaches the top row. The field is shared,
                // so it is set back before the next path.
                while (shouldGenerate) {
                    DoNextGenerationStep(activeCells, pathEdges[a][0], pathEdges[a][1], out lastTileXPosition);
                }

                shouldGenerate = true;
                lastTileXPositions.Add(lastTileXPosition);

            }

            yield return null;


            //Adding additional path tiles
            //Doing it here instead of the actual generation function because during the generation adding extra nodes could mess everything up,
            //because we are dealing with already existing data. By doing it in the end we make it simple.
            for (int a = 0; a < pathCount; a++) {

                foreach (Node node in ActivePaths[a]) {

                    if (pathCount == 1)
                    {
                        // The first chunk (genCount 0) always widens. Later chunks widen when
                        // Random.value exceeds 0.8, about one time in five. Widening adds one
                        // node on each side, so x 6 to 8 becomes 5 to 9.
                        if (genCount == 0 || Random.value > 0.8) //80% not to do this when the path count is 1, since one path is too wide otherwise, also making it not every time
                        {

                            workNode = GetCell(new IntVector2(node.coordinates.x - 1, node.coordinates.y));
                            if (!workNode.walkable)
                            {
                                workNode.walkable = true;
                                walkableNodes.Add(workNode);
                                Grid.walkableNodesInLastChunk++;
                            }

                            workNode = GetCell(new IntVector2(node.coordinates.x + 1, node.coordinates.y));
                            if (!workNode.walkable)
                            {
                                workNode.walkable = true;
                                walkableNodes.Add(workNode);
                                Grid.walkableNodesInLastChunk++;
                            }
                        }
                    }

                    else if (pathCount == 2)
                    {
                        
                        // Each path widens away from the other one: the first to the left (x 2 to
                        // 7), the second to the right (x 8 to 11).
                        if (a == 0)
                        {

                            workNode = GetCell(new IntVector2(node.coordinates.x - 1, node.coordinates.y));
                            if (!workNode.walkable)
                            {
                                workNode.walkable = true;
                                walkableNodes.Add(workNode);
                                Grid.walkableNodesInLastChunk++;
                            }

                        }
                        else if (a == 1)
                        {

                            workNode = GetCell(new IntVector2(node.coordinates.x + 1, node.coordinates.y));
                            if (!workNode.walkable)
                            {
                                workNode.walkable = true;
                                walkableNodes.Add(workNode);
                                Grid.walkableNodesInLastChunk++;
                            }

                        }
                    }
                }

            }

            // Set only after a normal chunk, so boss chunks leave it unchanged.
            genCount = 1;
            // A normal chunk ends a run of boss rooms, so the next room brings a boss again.
            roomLenght = 0;

        } else { // if a boss is spawning, do this instead
            // Tiling waits until the room is fully carved.
            yield return StartCoroutine(GenerateRoom(seedPositions));
        }
        




        for (int a = 0; a < gridSizeX; a++) {
            // Covers rows from one below the first seed up to the top. For a seed in row 0 the
            // start row is -1; GetCell gives null there, and the check skips it. One column is
            // done per frame.
            for (int b = seedPositions[0].y - 1; b < gridSizeY; b++) { //-1 so tiles dont spawn too early
                workNode = GetCell(new IntVector2(a, b));
                if(workNode != null && !workNode.walkable) {
                    tilePool.setTileMask(workNode);
                }
            }
            yield return null;
        }

        // Raised only after the whole chunk is tiled; it is null when nothing has subscribed.
        if (OnChunkDone != null) {
            OnChunkDone();
        }
    }

    // One generator for every pick: new ones made within the same clock tick would repeat a value.
    System.Random randomizer = new System.Random();

    //random selection of direction item
    int SelectItem () {

        // Values in directionIndexes index possibleDirections: 0 up, 1 right, 2 left. Once the
        // same direction is picked maxSteps times in a row (curSteps 1, 2, 3), the list is rebuilt
        // without it. This forces a turn until another direction succeeds.
        int selectedDirection = directionIndexes[randomizer.Next(0, directionIndexes.Count)];

        if (selectedDirection == prevDirection) {
            curSteps++;
            if (curSteps >= maxSteps) {
                directionIndexes = new List<int> { 0, 1, 2 };
                directionIndexes.Remove(selectedDirection);
            }
        }

        return selectedDirection;
    }

    /// <summary>
    /// Marks a seed walkable with no bounds or overlap check, and makes it the current end of the
    /// path.
    /// </summary>
    void DoFirstGenerationStep (List<Node> activeCells, IntVector2 seedPosition) {
        workNode = setCell(seedPosition);
        workNode.walkable = true;
        walkableNodes.Add(workNode);
        Grid.walkableNodesInLastChunk++;
        activeCells.Add(workNode);
    }

    //boss room generating. It fills the grid apart from its two outer columns on each side. Its useful to create path cells for the boss to be able to move after
    IEnumerator GenerateRoom(List<IntVector2> seedPositions)
    {
        // bossRoomBottom and the boss spawn are set only on the first of a run of consecutive room
        // chunks.
        if (roomLenght == 0) {
            bossRoomBottom = GetCell(new IntVector2(seedPositions[0].x, seedPositions[0].y)).worldPosition.y;
            EnemieSpawner.instance.SpawnBigBoss();
        }
            
        // Fills columns 2 to gridSizeX - 3, from the last seed's row up to the top, one column per
        // frame.
        for (int a = 2; a < gridSizeX - 2; a++) {
            yield return null;
            for (int b = seedPositions.Last().y; b < gridSizeY; b++) {
                RoomCell(new IntVector2(a, b));
            }
        }

        // Records two exit x values, as a two-path chunk would. With one path's edges of 6 and 9,
        // these are 6 and 7.
        lastTileXPositions.Add(pathMinX);
        lastTileXPositions.Add(pathMaxX - 2);

        roomLenght++;
    }

    void RoomCell (IntVector2 coordinates) {
        workNode = GetCell(coordinates);
        workNode.walkable = true;
        walkableNodes.Add(workNode);
        Grid.walkableNodesInLastChunk++;
    }

    //main generating function
    void DoNextGenerationStep (List<Node> activeCells, int minX, int maxX, out int pathXPosition) {

        pathXPosition = 0;
        int currentIndex = activeCells.Count - 1;
        currentCell = activeCells[currentIndex];
        bool didNotWork = false;

        do
        {
            direction = SelectItem();

            IntVector2 nextIntVectorCoordinate = currentCell.coordinates + possibleDirections[direction];

            // Leaving this path's x range, or the grid, rules that direction out.
            if (!SuitablePathCoordinate(nextIntVectorCoordinate, minX, maxX)) { 
                directionIndexes.Remove(direction);
                didNotWork = true;
                continue;
            }

            neighbor = GetCell(nextIntVectorCoordinate);

            // A sideways step also needs the node below its target to be unwalkable, so it never
            // lands beside walkable nodes one row down. Row 0 has no such node and skips the test.
            if ((direction == 1 || direction == 2) && !neighbor.walkable) {

                if (nextIntVectorCoordinate.y >= 1) {

                    IntVector2 diagonalNeighborCoordinates = new IntVector2(nextIntVectorCoordinate.x, nextIntVectorCoordinate.y - 1);
                    if (!SuitablePathCoordinate(diagonalNeighborCoordinates, minX, maxX)) continue;
                    diagonalNeighbor = GetCell(diagonalNeighborCoordinates);

                    if (!diagonalNeighbor.walkable) {

                        // A change of direction restores all three choices and restarts the run
                        // count.
                        if (direction != prevDirection) {
                            curSteps = 1;
                            directionIndexes = new List<int> { 0, 1, 2 };
                        }
                        prevDirection = direction;

                        neighbor = setCell(nextIntVectorCoordinate, direction);
                        neighbor.walkable = true;
                        walkableNodes.Add(neighbor);
                        Grid.walkableNodesInLastChunk++;
                        activeCells.Add(neighbor);
                        didNotWork = false;

                        // Reaching the top row ends this path.
                        if (nextIntVectorCoordinate.y + 1 == gridSizeY) {
                            shouldGenerate = false;
                            pathXPosition = nextIntVectorCoordinate.x;
                        }

                    } else {
                        directionIndexes.Remove(direction);
                        didNotWork = true;
                    }
                } else {

                    if (direction != prevDirection) {
                        curSteps = 1;
                        directionIndexes = new List<int> { 0, 1, 2 };
                    }
                    prevDirection = direction;

                    neighbor = setCell(nextIntVectorCoordinate, direction);
                    neighbor.walkable = true;
                    activeCells.Add(neighbor);
                    walkableNodes.Add(neighbor);
                    Grid.walkableNodesInLastChunk++;
                    didNotWork = false;

                    if (nextIntVectorCoordinate.y + 1 == gridSizeY) {
                        shouldGenerate = false;
                        pathXPosition = nextIntVectorCoordinate.x;
                    }
                }
            } else if (direction == 0 && !neighbor.walkable) { //up

                if (direction != prevDirection) {
                    curSteps = 1;
                    directionIndexes = new List<int> { 0, 1, 2 };
                }
                prevDirection = direction;

                neighbor = setCell(nextIntVectorCoordinate, direction);
                neighbor.walkable = true;
                walkableNodes.Add(neighbor);
                Grid.walkableNodesInLastChunk++;
                activeCells.Add(neighbor);
                didNotWork = false;

                if (nextIntVectorCoordinate.y + 1 == gridSizeY) {
                    shouldGenerate = false;
                    pathXPosition = nextIntVectorCoordinate.x;
                }
            } else if (neighbor.walkable) {
                directionIndexes.Remove(direction);
                didNotWork = true;
            }
        }
        while (didNotWork);
    }

}
