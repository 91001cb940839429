using UnityEngine;

//Represents an edge between two nodes.
//Two NodeEdge classes extend from this class - MazePassage and MazeWall
public abstract class NodeEdge : MonoBehaviour
{
	
	public Node cell;
	public Node otherCell;
	public MazeDirection direction;
	
	/// <summary>
	/// Sits on the parent's origin and faces its direction; the two cells are kept exactly as
	/// passed.
	/// </summary>
	public void Initialize (Node cell, Node otherCell, MazeDirection direction) {
		this.cell = cell;
		this.otherCell = otherCell;
		this.direction = direction;
		transform.localPosition = Vector3.zero;
		transform.localRotation = direction.ToRotation();
	}
}
