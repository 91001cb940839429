/*
 * Empty NodeEdge subclass: it inherits the node pair, the direction and Initialize, and only its
 * type sets it apart.
 */
using UnityEngine;

public class MazePassage : NodeEdge {
	
}
