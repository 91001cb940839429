/*
 * Drives level generation, tile masking, path search, unit following and maze edges through
 * SceneTest's frame loop, then checks the resulting grid. Every test reaches the current scene's
 * Grid singleton and its PathGenerator through static accessors. RunChunks subscribes to
 * PathGenerator.OnChunkDone to snapshot each finished chunk's exit columns into exits, then runs
 * frames until enough chunks are recorded, and later asserts index into exits by chunk. Tests that
 * edit walkability by hand first run one frame so the grid exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    static Grid grid => Grid.instance;
    static PathGenerator pathGen => grid.GetComponent<PathGenerator>();
    /// <summary>
    /// Cells are stored row by row, so (x, y) maps to y * gridSizeX + x; if gridSizeX were 16, cell
    /// (3, 2) would be index 35.
    /// </summary>
    static Node Cell(int x, int y) => grid.grid[y * grid.gridSizeX + x];

    /// <summary>
    /// One entry per finished chunk, in completion order; each entry is a copy taken at the event,
    /// so later changes to lastTileXPositions leave earlier entries as they were.
    /// </summary>
    List<List<int>> exits = new List<List<int>>();

    void RunChunks(int count)
    {
        // The handler is kept in a variable so the same delegate can be removed afterwards; left
        // subscribed, a later RunChunks call would record every chunk twice.
        PathGenerator.ChunkDoneAction record = () => exits.Add(new List<int>(pathGen.lastTileXPositions));
        PathGenerator.OnChunkDone += record;
        // Waits on the total number of recorded chunks, not on new ones, so calling RunChunks(3)
        // after two chunks waits for just one more.
        RunUntil(() => exits.Count >= count);
        PathGenerator.OnChunkDone -= record;
    }

    [Fact]
    public void ChunksAreTiledAndEachStartsAtTheLastOnesExits()
    {
        // Two chunks are stacked, so the grid is exactly twice chunkRows tall, and each exit of
        // the first chunk must be open both in its top row (rows - 1) and in the second chunk's
        // bottom row (rows), which joins the two.
        RunChunks(2);
        int rows = grid.chunkRows;
        Assert.Equal(2 * rows, grid.gridSizeY);
        foreach (int x in exits[0])
        {
            Assert.True(Cell(x, rows - 1).walkable);
            Assert.True(Cell(x, rows).walkable);
        }
        for (int y = 0; y < 2 * rows; y++)
            for (int x = 0; x < grid.gridSizeX; x++)
            {
                Node node = Cell(x, y);
                // Every cell is either open with no tile or blocked with a tile, and a blocked
                // tile must be active, sit at its node's world position and show one of its own
                // picker's sprites.
                Assert.Equal(node.walkable, node.tilePrefab == null);
                if (node.walkable) continue;
                Assert.True(node.tilePrefab.activeSelf);
                Assert.Equal(node.worldPosition, node.tilePrefab.transform.position);
                Assert.Contains(node.tilePrefab.GetComponent<SpriteRenderer>().sprite, node.tilePrefab.GetComponent<TileSpritePicker>().Sprites);
            }
    }

    [Theory]
    [InlineData(1, 5, 9)]
    [InlineData(2, 2, 11)]
    public void PathsStayInTheirRangesAndReachTheTopRow(int paths, int minX, int maxX)
    {
        // pathCount is static and takes effect for the next chunk; one path keeps open cells in
        // columns 5 to 9, two paths keep them in 2 to 11, and there is one exit per path in the
        // top row.
        PathGenerator.pathCount = paths;
        RunChunks(1);
        Assert.All(Grid.walkableNodes, node => Assert.InRange(node.gridX, minX, maxX));
        Assert.Equal(paths, exits[0].Count);
        foreach (int x in exits[0]) Assert.True(Cell(x, grid.gridSizeY - 1).walkable);
        // With two paths the first exit lies left of column 8 and the second at or right of it, so
        // exits are listed left to right.
        if (paths == 2) Assert.True(exits[0][0] < 8 && exits[0][1] >= 8);
    }

    [Fact]
    public void BossRoomsFillTheirColumnsAndBringOneBoss()
    {
        // In boss mode every row of both chunks is open exactly in columns 2 to 12, the second
        // chunk exits at columns 6 and 7, roomLenght reaches 2, and exactly one active enemy is a
        // boss.
        PathGenerator.bossMode = true;
        RunChunks(2);
        for (int y = 0; y < grid.gridSizeY; y++)
            for (int x = 0; x < grid.gridSizeX; x++)
                Assert.Equal(x >= 2 && x <= 12, Cell(x, y).walkable);
        Assert.Equal(new List<int> { 6, 7 }, exits[1]);
        Assert.Equal(2, PathGenerator.roomLenght);
        Assert.Single(EnemieSpawner.instance.ActiveEnemies, e => e.GetComponent<EnemyLife>().isBoss);
        // a normal chunk ends the run of rooms, so the next room brings a boss again
        PathGenerator.bossMode = false;
        // The third chunk is generated with bossMode off, and that normal chunk must reset
        // roomLenght to 0.
        grid.generateDistance = 1000;
        RunChunks(3);
        Assert.Equal(0, PathGenerator.roomLenght);
    }

    [Fact]
    public void TileMasksFollowTheBlockedNeighbours()
    {
        // One frame builds the grid; each case then starts from an all-blocked grid with a single
        // open cell, so the mask depends only on that neighbour and the grid's edges.
        Host.Frame();
        TileMaskSetter setter = grid.GetComponent<TileMaskSetter>();
        int top = grid.gridSizeY - 1;
        // cell, open neighbour, expected mask
        int[,] cases = {
            { 5, 5, 4, 5, 115 },      // left side open: its two corners go with it
            { 5, 5, 6, 6, 254 },      // only the top-right corner open
            { 5, 5, 5, 6, 230 },      // top open
            { 3, 0, 3, 1, 230 },      // row 0 counts its bottom as wall
            { 5, top, 5, top - 1, 185 }, // the top row counts its top as wall
            { 0, 5, 1, 5, 255 }       // outer columns are always full
        };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            foreach (Node node in grid.grid) node.walkable = false;
            Cell(cases[i, 2], cases[i, 3]).walkable = true;
            Node cell = Cell(cases[i, 0], cases[i, 1]);
            setter.setTileMask(cell);
            Assert.Equal(cases[i, 4], cell.cellTileMask);
            // The second array gives, per case, the TilePrefabs index the mask must select; the
            // placed instance is named after its prefab followed by "(", as Unity names
            // instantiated copies.
            Assert.StartsWith(grid.TilePrefabs[new[] { 43, 40, 44, 44, 45, 46 }[i]].name + "(", cell.tilePrefab.name);
        }
    }

    [Fact]
    public void PathSearchGoesAroundWallsAndFailsWithoutAWay()
    {
        Host.Frame();
        // The walkable flags and Grid.walkableNodes are cleared and refilled together so that they
        // agree.
        foreach (Node node in grid.grid) node.walkable = false;
        Grid.walkableNodes.Clear();
        // a U: up column 2, across row 10, down column 8; and an island at column 12
        var open = new List<Node>();
        for (int y = 0; y <= 10; y++) open.AddRange(new[] { Cell(2, y), Cell(8, y) });
        for (int x = 3; x < 8; x++) open.Add(Cell(x, 10));
        for (int y = 0; y < 4; y++) open.Add(Cell(12, y));
        foreach (Node node in open) { node.walkable = true; Grid.walkableNodes.Add(node); }

        // The start and goal columns meet only through row 10, so the path must pass (5, 10),
        // every point must be an open cell and the last point must be the goal; column 12 touches
        // nothing of the U, so the second search returns an empty array.
        Vector3[] path = PathRequestManager.FindPath(Cell(2, 0).worldPosition, Cell(8, 0).worldPosition);
        Assert.Equal(Cell(8, 0).worldPosition, path.Last());
        Assert.Contains(Cell(5, 10).worldPosition, path);
        Assert.All(path, p => Assert.Contains(open, node => node.worldPosition == p));
        Assert.Empty(PathRequestManager.FindPath(Cell(2, 0).worldPosition, Cell(12, 2).worldPosition));
    }

    [Fact]
    public void UnitFollowsAPathStopsAndAsksAgainWhenItIsEmpty()
    {
        NoSpikes();
        RunChunks(1);
        GameObject walker = new GameObject("Walker");
        walker.AddComponent<Rigidbody2D>().isKinematic = true;
        Unit unit = walker.AddComponent<Unit>();
        // The walker starts on the last open cell of the top row of a fresh chunk, and the player
        // body is placed at (0, 3), which the later steps show steers the BottomScreen target.
        Node start = Grid.walkableNodes.Last(node => node.gridY == grid.gridSizeY - 1);
        walker.transform.position = start.worldPosition;
        unit.PathfindingTarget = Unit.Target.BottomScreen;
        Player.Body.transform.position = new Vector3(0, 3, 0);

        unit.Follow();
        Run(0.1f);
        // Following makes the kinematic body dynamic and moves it down within 0.1 s; after
        // StopFollow and one frame its position must not change over 0.5 s.
        Assert.False(walker.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(walker.transform.position.y < start.worldPosition.y);
        unit.StopFollow();
        Host.Frame();
        Vector3 stopped = walker.transform.position;
        Run(0.5f);
        Assert.Equal(stopped, walker.transform.position);

        // standing on the target's node the path is empty; it is asked for again until the target moves
        walker.transform.position = Cell(7, 0).worldPosition;
        unit.Follow();
        Run(0.5f);
        Assert.Equal(Cell(7, 0).worldPosition, walker.transform.position);
        Player.Body.transform.position = new Vector3(9, 3, 0);
        // The 1 s limit bounds how long the unit may take to notice the moved target and get a
        // non-empty path.
        RunUntil(() => walker.transform.position.x > 0.1f, 1);
    }

    [Fact]
    public void EdgeKeepsItsCellsAndFacesItsDirection()
    {
        Host.Frame();
        MazeWall wall = new GameObject("Wall").AddComponent<MazeWall>();
        wall.transform.localPosition = new Vector3(4, 4, 0);
        // Initialize stores both cells and the direction, resets the local position to zero
        // although it was (4, 4, 0), and turns the edge so its up vector points along the
        // direction.
        wall.Initialize(Cell(1, 1), Cell(2, 1), MazeDirection.East);
        Assert.Same(Cell(1, 1), wall.cell);
        Assert.Same(Cell(2, 1), wall.otherCell);
        Assert.Equal(MazeDirection.East, wall.direction);
        Assert.Equal(Vector3.zero, wall.transform.localPosition);
        // an edge that faces North (up) turns clockwise toward East
        Assert.True(Vector3.Distance(Vector3.right, wall.transform.up) < 0.001f);
    }
}
