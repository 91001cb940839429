using UnityEngine;

//The four directions an edge between two nodes can face
public enum MazeDirection
{
    North,
    East,
    South,
    West
}

public static class MazeDirections
{
    //Each step turns the edge 90 degrees clockwise, a negative turn about z
    private static Quaternion[] rotations = {
        Quaternion.identity,
        Quaternion.Euler(0f, 0f, 270f),
        Quaternion.Euler(0f, 0f, 180f),
        Quaternion.Euler(0f, 0f, 90f)
    };

    public static Quaternion ToRotation(this MazeDirection direction)
    {
        return rotations[(int)direction];
    }
}
