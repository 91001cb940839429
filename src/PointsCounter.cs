/*
 * OnEnable zeroes both counts for the run. Each UpdateKills call records the value of that kill,
 * 10 for an enemy or 100 for a boss by default, and adds it to the total.
 */
using UnityEngine;

//Counts the points that kills give in a run
public class PointsCounter : MonoBehaviour
{
    public static int killPoints;
    public static int pointsCollected;

    public int enemyPoints = 10;
    public int bossPoints = 100;

    private static PointsCounter _instance;

    public static PointsCounter instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PointsCounter>();
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        killPoints = 0;
        pointsCollected = 0;
    }

    public void UpdateKills(bool isBoss)
    {
        // killPoints holds only the latest kill, while pointsCollected sums them: two enemies and
        // then a boss leave 100 and 120.
        killPoints = isBoss ? bossPoints : enemyPoints;
        pointsCollected += killPoints;
    }
}
