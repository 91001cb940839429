/*
 * Tracks run scores, best points and credits in PlayerPrefs and handles the platform leaderboard.
 * SetScore adds distance to collected points for the run total, keeps the best total, and reports
 * it when the user is signed in. Ad rewards and spending change the credits, and each refreshes
 * the credits label. Showing the leaderboard signs the user in first when needed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class ScoreManager : MonoBehaviour
{
    public Text CreditsValue, BigCreditsValue;
    public static int RunDistance, RunPoints;
    private static Text distanceInRun, bestDistance;
    private static Text pointsInRun, bestPoints;

    private static int bestDistanceValue;
    public static int bestPointsValue;

    public GameObject AdRewardDisplay, LoadingOverlay;


    private static ScoreManager _instance;

    /// <summary>
    /// Finds the scene's ScoreManager and caches it; returns null if none exists.
    /// </summary>
    public static ScoreManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScoreManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        CreditsValue.text = PlayerPrefs.GetInt("Credits").ToString();
        // super important to activate the plaform before anything related to leaderboards
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Run points are distance plus collected points, e.g. 120 + 35 = 155. A missing BestPoints key
    /// reads as 0, so any positive first run becomes the best.
    /// </summary>
    public void SetScore()
    {

        int runDist = DistanceCalculator.distance;
        RunDistance = runDist;

        int totalPoints = PointsCounter.pointsCollected + runDist;
        RunPoints = totalPoints;

        bestPointsValue = PlayerPrefs.GetInt("BestPoints");

        if (totalPoints > bestPointsValue)
        {
            PlayerPrefs.SetInt("BestPoints", totalPoints);
            bestPointsValue = totalPoints;
        }
            // report the score to platform leaderboards
        if (Social.localUser.authenticated) {
            // The best total is reported, not this run's total.
            ReportScore(bestPointsValue, LeaderBoardID);            
        }
    }



    public void RewardForAd()
    {
        // Random.Range with integers excludes the upper bound, so the reward is 20 to 49 credits.
        int rand = Random.Range(20, 50);
        int oldCreds = PlayerPrefs.GetInt("Credits");
        PlayerPrefs.SetInt("Credits", oldCreds + rand);
        CreditsValue.text = PlayerPrefs.GetInt("Credits").ToString();

        BigCreditsValue.text = rand.ToString();
        AdRewardDisplay.SetActive(true);
    }
    public void SpendCredits(int cost)
    {
        int oldCreds = PlayerPrefs.GetInt("Credits");
        // Subtracts the cost from the stored balance and refreshes the label from the saved value.
        PlayerPrefs.SetInt("Credits", oldCreds - cost);
        CreditsValue.text = PlayerPrefs.GetInt("Credits").ToString();

    }

    // LEADERBOARDS FUNCTIONS ======================
    public static string LeaderBoardID = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// Show platform leaderboard. Try to authenticate first and forward to handler
    /// </summary>
    public void OnShowLeaderboard()
    {
        Debug.Log("Show leaderboard called");
        // When the user is not signed in, the leaderboard opens only from the sign-in callback
        // after success; a failure only logs.
        if (!Social.localUser.authenticated)
        {
            Debug.Log("User not logged in yet.");
            AuthenticateToGameCenter();
        }
        else
        {
            Debug.Log("User allready logged in. Show leaderboard");
            PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderBoardID);
        }
        // Send analytics event
        UnityEngine.Analytics.Analytics.CustomEvent("LeaderBoardButtonClick");
    }

    /// <summary>
    /// Athenticate to GameCenter and open leaderboard on successful log-in. This is important otherwise there will be problem with getting scores.
    /// </summary>
    public void AuthenticateToGameCenter()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Authentication successful");
                PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderBoardID);
            }
            else
            {
                Debug.Log("Authentication failed");
            }
        });
    }


    /// <summary>
    /// Sumbit player score to GameCenter
    /// </summary>
    public void ReportScore(long score, string leaderboardID)
    {
        // The callback runs when the platform answers; it only logs the outcome and the score that
        // was sent.
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            Debug.Log("New Score:" + score);
        });
    }
}
