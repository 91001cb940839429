/*
 * Takes the centroid's height on the first frame after the game starts, then each frame stores the
 * whole-unit rise above it. OnEnable resets both the distance and the start.
 */
using UnityEngine;

//Whole units the player has risen since the run began
public class DistanceCalculator : MonoBehaviour
{
    public static int distance;

    private float startHeight;
    private bool counting;

    void OnEnable()
    {
        distance = 0;
        counting = false;
    }

    void Update()
    {
        if (GameStates.GameStarted)
        {
            if (!counting)
            {
                startHeight = Player.Body.transform.position.y;
                counting = true;
            }
            // The cast truncates toward zero: a rise of 3.9 gives 3, and a drop of 1.2 gives -1.
            distance = (int)(Player.Body.transform.position.y - startHeight);
        }
    }
}
