using UnityEngine;

//Counts finished chunks and turns on boss mode after a set number of them
public class DifficultyManager : MonoBehaviour
{
    public int chunksBetweenBosses = 3;

    private int chunksDone;

    private static DifficultyManager _instance;

    public static DifficultyManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DifficultyManager>();
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        chunksDone = 0;
        PathGenerator.OnChunkDone += ChunkDone;
    }

    void OnDisable()
    {
        PathGenerator.OnChunkDone -= ChunkDone;
    }

    void ChunkDone()
    {
        if (PathGenerator.bossMode)
        {
            return;
        }
        chunksDone++;
        if (chunksDone >= chunksBetweenBosses)
        {
            PathGenerator.bossMode = true;
        }
    }

    //The boss fell: the count starts again and the player rises faster
    public void Interlude()
    {
        chunksDone = 0;
        Player.Body.GetComponent<PlayerControls>().IncreasePlayerSpeed();
    }
}
