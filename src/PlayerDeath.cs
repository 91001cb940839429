using UnityEngine;

//The player's lives: a death takes one, and the run ends with the last
public class PlayerDeath : MonoBehaviour
{
    public int lives = 3;
    public int maxLives = 5;

    private static PlayerDeath _instance;

    public static PlayerDeath instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerDeath>();
            }
            return _instance;
        }
    }

    public void pickupHealth()
    {
        lives = Mathf.Min(lives + 1, maxLives);
    }

    //A run that has ended takes no more lives
    public void Death()
    {
        if (Player.IsDead)
        {
            return;
        }
        lives--;
        if (lives > 0)
        {
            Player.ResetPlayerPosition(RespawnPosition());
            Player.instance.EnablePhysics();
            GetComponent<PlayerStates>().StartFlash();
        }
        else
        {
            Player.IsDead = true;
            Player.Animator.SetFloat("PlayerDied", 1);
            GetComponent<PlayerStates>().setDissolve(1);
            GameStates.GameStarted = false;
            ScoreManager.instance.SetScore();
        }
    }

    //The walkable node nearest the middle of the view
    Vector3 RespawnPosition()
    {
        return Grid.ClosestWalkableNode(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0))).worldPosition;
    }
}
