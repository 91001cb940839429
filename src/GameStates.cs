using UnityEngine;

//The run begins when the scene starts
public class GameStates : MonoBehaviour
{
    public static bool GameStarted;

    void Start()
    {
        GameStarted = true;
        Player.instance.EnablePhysics();
        EnemieSpawner.instance.StartSpawn();
    }
}
