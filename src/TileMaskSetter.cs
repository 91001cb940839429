using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

//Picks only the relevant tiles from the 'magic square'
//Magic square consists of the sprites which cover all the tiles neccesary to build a random shape that neighbours the player path
/*For example if somewhere to the left of the 2x2 path there is an empty area, then the tile picker should take only sprites with tile on the right.
 * And only the sprites on the right side of the magic square are suitable for the player pathway.
 * Keeping this in mind the job of TileMaskSetter is to determine which sprites are suitable for a particular 2x2 node.
 * */
public class TileMaskSetter : MonoBehaviour
{

    /// <summary>
    /// Order matters: index a also picks the weight in directionValues, sides first and then
    /// corners.
    /// </summary>
    private static IntVector2[] NeighboursDirections = new IntVector2[] {
            new IntVector2(0, 1), //top
            new IntVector2(1, 0), //right
            new IntVector2(0, -1), //bottom
            new IntVector2(-1, 0), //left
            new IntVector2(-1, 1), //topleft
            new IntVector2(1, 1), //topright
            new IntVector2(1, -1), //bottomright
            new IntVector2(-1, -1) //bottomleft
        };

    PathGenerator pathGen;
    Grid grid;

    /* here on the sheet we have a 'magic square' this dictionary maps each usable tile mask to its sprite index
     * Explaining how exactly it works would be pointless as there are many combinations
     * just look at the result of this script in action */
    Dictionary<int, List<int>> tileLookup = new Dictionary<int, List<int>>() {
        { 0, new List<int>{0} },
        { 1, new List<int>{32} },
        { 2, new List<int>{64} },
        { 3, new List<int>{128} },
        { 4, new List<int>{16} },
        { 5, new List<int>{96} },
        { 6, new List<int>{192} },
        { 7, new List<int>{48} },
        { 8, new List<int>{144} },
        { 9, new List<int>{80} },
        { 10, new List<int>{160} },
        { 11, new List<int>{112} },
        { 12, new List<int>{208} },
        { 13, new List<int>{224} },
        { 14, new List<int>{176} },
        { 15, new List<int>{240} },
        { 16, new List<int>{184} },
        { 17, new List<int>{177} },
        { 18, new List<int>{226} },
        { 19, new List<int>{228} },
        { 20, new List<int>{114} },
        { 21, new List<int>{212} },
        { 22, new List<int>{113} },
        { 23, new List<int>{216} },
        { 24, new List<int>{98} },
        { 25, new List<int>{196} },
        { 26, new List<int>{49} },
        { 27, new List<int>{152} },
        { 28, new List<int>{248} },
        { 29, new List<int>{241} },
        { 30, new List<int>{244} },
        { 31, new List<int>{242} },
        { 32, new List<int>{245} },
        { 33, new List<int>{250} },
        { 34, new List<int>{249} },
        { 35, new List<int>{252} },
        { 36, new List<int>{243} },
        { 37, new List<int>{246} },
        { 38, new List<int>{253} },
        { 39, new List<int>{251} },
        { 40, new List<int>{254} },
        { 41, new List<int>{247} },
        { 42, new List<int>{220} },
        { 43, new List<int>{115} },
        { 44, new List<int>{230} },
        { 45, new List<int>{185} },
        { 46, new List<int>{255} }
    };

    private void Start()
    {
        grid = Grid.instance;
        pathGen = GetComponent<PathGenerator>();
    }

    /// <summary>
    /// Builds an 8-bit mask of blocked neighbours and swaps in the matching pooled tile. Sides
    /// weigh top 16, right 32, bottom 64, left 128. Corners weigh top-left 8, top-right 1,
    /// bottom-right 2, bottom-left 4. Top, left and top-left blocked gives 16 + 128 + 8 = 152.
    /// </summary>
    public void setTileMask(Node cell)
    {
        // The mask is rebuilt from zero each call. directionValues below is created fresh for the
        // same reason, since its corner weights get zeroed.
        cell.cellTileMask = 0;

        //DIRECTIONS:
        //TOP
        //RIGHT
        //BOTTOM
        //LEFT
        //TOPLEFT
        //TOPRIGHT
        //BOTTOMRIGHT
        //BOTTOMLEFT

        //Directions values:
        int[] directionValues = new int[] { 16, 32, 64, 128, 8, 1, 2, 4 };

        // check whether the node has a non-walkable neighbour on each side
        bool neighborLeft = false;
        bool neighborRight = false;
        bool neighborBottom = false;
        bool neighborTop = false;

        //looping through all the neighbours
        for (int a = 0; a < NeighboursDirections.Length; a++)
        {
            // The side checks below don't depend on a, so every pass gives the same flags. A
            // corner weight is dropped unless both sides next to it are blocked, so a lone blocked
            // diagonal adds nothing. The sides are settled before the corners (a 4 to 7) are
            // added.
            IntVector2 neighbourCoordinates = cell.coordinates + NeighboursDirections[a];

            //LEFT
            if (pathGen.ContainsCoordinates(cell.coordinates + NeighboursDirections[3]) &&
            !pathGen.GetCell(cell.coordinates + NeighboursDirections[3]).walkable)
            {
                neighborLeft = true;
            }

            //RIGHT
            if (pathGen.ContainsCoordinates(cell.coordinates + NeighboursDirections[1]) &&
           !pathGen.GetCell(cell.coordinates + NeighboursDirections[1]).walkable)
            {
                neighborRight = true;
            }

            //BOTTOM
            if (pathGen.ContainsCoordinates(cell.coordinates + NeighboursDirections[2]) &&
           !pathGen.GetCell(cell.coordinates + NeighboursDirections[2]).walkable)
            {
                neighborBottom = true;
            }

            //TOP
            if (pathGen.ContainsCoordinates(cell.coordinates + NeighboursDirections[0]) &&
          !pathGen.GetCell(cell.coordinates + NeighboursDirections[0]).walkable)
            {
                neighborTop = true;
            }

            //If this is the very first node, set the statement for the bottom to true, since it should 
            //not include any directions to the bottom
            if (cell.coordinates.y == 0)
            {
                // Row 0 treats its bottom as blocked, so its bottom corners can still count.
                neighborBottom = true;
            }

            //set the directional values
            if (!neighborLeft || !neighborTop) directionValues[4] = 0;
            if (!neighborLeft || !neighborBottom) directionValues[7] = 0;
            if (!neighborRight || !neighborTop) directionValues[5] = 0;
            if (!neighborRight || !neighborBottom) directionValues[6] = 0;

            //If some of these neigbours are available and not walkable, then set the TileMask property
            //TileMask property will be used to identify which sprite will be chosen
            if (pathGen.ContainsCoordinates(neighbourCoordinates))
            {
                Node neighbourCell = pathGen.GetCell(neighbourCoordinates);
                if (!neighbourCell.walkable)
                {
                    cell.cellTileMask += directionValues[a];
                }
            }


            else if (!pathGen.ContainsCoordinates(neighbourCoordinates))
            {

                //check the defining tiles for walls
                if (cell.coordinates.y == grid.gridSizeY - 1)
                {

                    // Off the grid, only the top row gains the top side and top corners, and only
                    // row 0 gains the bottom ones. Those corners still need their adjoining side
                    // blocked.
                    if (a == 0)
                    {
                        cell.cellTileMask += 16;
                    }
                    if (a == 4 && neighborLeft)
                    {
                        cell.cellTileMask += 8;
                    }
                    if (a == 5 && neighborRight)
                    {
                        cell.cellTileMask += 1;
                    }
                }
                if (cell.coordinates.y == 0)
                {

                    if (a == 2)
                    {
                        cell.cellTileMask += 64;
                    }
                    if (a == 6 && neighborRight)
                    {
                        cell.cellTileMask += 2;
                    }
                    if (a == 7 && neighborLeft)
                    {
                        cell.cellTileMask += 4;
                    }
                }
            }
        }

        //if this is the first or the last tile in the chunk - 
        //set awalls to both sides
        if (cell.coordinates.x == 0 || cell.coordinates.x == grid.gridSizeX - 1)
        {
            // The outermost columns always get the full mask 255, whatever was counted. This also
            // covers their off-grid side neighbours.
            cell.cellTileMask = 255;
        }

        //finally, set the tile sprite for the node
        FindTile(cell);
    }

    //Find the tile sprite
    void FindTile(Node cell)
    {

        // The old tile goes back first, so a re-tiled node never holds two active tiles.
        cell.RemoveTile();
        //Takes symbol key from the dictionary
        int foundKey = tileLookup.FirstOrDefault(x => x.Value.Contains(cell.cellTileMask)).Key;
        //Takes a tile instance from the pool
        GameObject newTile = grid.pooledTilePrefab(foundKey);
        //Position the tile before it is activated, so reused pooled objects don't show up in their old place
        newTile.transform.position = cell.worldPosition;

        newTile.SetActive(true);


        //Saving the tile game object so it can be deleted in the future
        cell.tilePrefab = newTile;
    }
}
