using UnityEngine;

//The player's lives: a death takes one, and the run ends with the last
public class PlayerDeath : MonoBehaviour
{
    public int lives = 3;
    public int maxLives = 5;
    //As long as PlayerStates' respawn flash runs
    public float flashTime = 2.4f;

    private float deathEnd;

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

    //A death takes one life: a run that has ended, more touches in the same moment and touches
    //while the respawn's flash runs take none
    public void Death()
    {
        if (Player.IsDead || Time.time < deathEnd)
        {
            return;
        }
        lives--;
        deathEnd = Time.time + flashTime;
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

    //The walkable node nearest the middle of the view that is in view and has a walkable node above it
    Vector3 RespawnPosition()
    {
        Grid grid = Grid.instance;
        return Grid.ClosestWalkableNode(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)), node =>
        {
            Vector3 view = Camera.main.WorldToViewportPoint(node.worldPosition);
            int above = (node.gridY + 1) * grid.gridSizeX + node.gridX;
            return view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && above < grid.grid.Count && grid.grid[above].walkable;
        }).worldPosition;
    }
}
