/*
 * Empty NodeEdge subclass, like MazePassage: all state and Initialize come from NodeEdge, so only
 * its type differs.
 */
using UnityEngine;

public class MazeWall : NodeEdge {
	
}
