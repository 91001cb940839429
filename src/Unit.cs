using UnityEngine;
using System.Collections;

/// <summary>
/// This class Configures the velocity of the unit's attack as well as where they come from.
/// </summary>
public class Unit : MonoBehaviour
{
    public bool drawGizmos;
    [HideInInspector]
    public bool disableFollow;

    private float initialSpeed = 30f;
    private float speed;
    private float defaultBreakForce = 100f;
    public float breakForce;
    /// <summary>
    /// A waypoint counts as reached within 2.5 units.
    /// </summary>
    private float pointTreshold = 2.5f;
    
    private Vector3[] path;
    private int targetIndex;

    private Rigidbody2D rb2D;
    private Vector3 testPos;
    private Coroutine FollowRoutine;

    private float[] attackSides;

    public Target PathfindingTarget;
    public enum Target { Player, MiddleScreen, TopScreen, BottomScreen };

    void OnEnable()
    {
        speed = initialSpeed;

        // One unit in four moves at triple speed, 90 instead of 30.
        if (UnityEngine.Random.value > 0.75)
        {
            speed = initialSpeed * 3f;
        }

        breakForce = defaultBreakForce;
        rb2D = GetComponent<Rigidbody2D>();
        // Clears any velocity left over from a previous activation of this pooled object.
        rb2D.velocity = Vector2.zero;
        
        disableFollow = false;

        // Horizontal offsets for the Player target, chosen at random so the unit comes from the
        // left or right.
        attackSides = new float[] { -3f, 3f };
    }

    public void IncreaseSpeed(float increment =0.5f)
    {
        speed += increment;
    }

    public void SetSpeed(float _speed = 25f)
    {
        speed = _speed;
    }

    public void SetBreakForce(float _bforce = 2000f)
    {
        breakForce = _bforce;
    }

    public void Follow()
    {
        if (PathfindingTarget == Target.Player)
        {
            // Aims 15 units above the player and 3 units to one side.
            Vector3 target = new Vector3(Player.Body.transform.position.x + attackSides[UnityEngine.Random.Range(0, attackSides.Length)], Player.Body.transform.position.y + 15, 0f);
            PathRequestManager.RequestPath(transform.position, target, OnPathFound);
        } else if (PathfindingTarget == Target.MiddleScreen)
        {
            // Player's x at 90% of the screen height, converted to world space.
            Vector3 target = new Vector3(Player.Body.transform.position.x, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.9f, 0)).y, 0f);
            PathRequestManager.RequestPath(transform.position, target, OnPathFound);
        } else if (PathfindingTarget == Target.BottomScreen)
        {
            // Player's x at the height of the first walkable node.
            Vector3 target = new Vector3(Player.Body.transform.position.x, Grid.walkableNodes[0].worldPosition.y, 0f);
            PathRequestManager.RequestPath(transform.position, target, OnPathFound);
        }
    }

    /// <summary>
    /// If the path was successful (i.e if it found one)
    /// Get the rigidbody and make sure it is not kinematic
    /// Then, if the coroutine exists, stop following it
    /// And then follow it, this is done after the GameObject is checked to be active
    /// </summary>
    /// <param name="newPath"></param>
    /// <param name="pathSuccessful"></param>
    public void OnPathFound(Vector3[] newPath, bool pathSuccessful)
    {
        // A failed but non-empty path starts nothing and is not retried; only an empty path
        // triggers a retry.
        if (this.gameObject.activeInHierarchy && pathSuccessful && newPath.Length > 0)
        {
            path = newPath;
            targetIndex = 0;
            GetComponent<Rigidbody2D>().isKinematic = false;
            if (FollowRoutine != null)
            {
                // The old routine is stopped so only one coroutine moves the rigidbody.
                StopCoroutine(FollowRoutine);
            }
            FollowRoutine = StartCoroutine(FollowPath());
        } else if (this.gameObject.activeInHierarchy && newPath.Length == 0)
        {
            // An empty path retries Follow after 0.25 s.
            StartCoroutine(TryFollowAgain());
        }
    }

    IEnumerator TryFollowAgain()
    {
        yield return new WaitForSeconds(0.25f);
        Follow();
    }

    public void StopFollow()
    {
        if (FollowRoutine != null)
		{
			StopCoroutine (FollowRoutine);
            path = null;
            FollowRoutine = null;
        }
    }

    IEnumerator FollowPath()
	{
		// targetIndex was set to 0 in OnPathFound, so following starts at the first waypoint.
		Vector3 currentWaypoint = path[0];

		while (true)
		{
			float dist = Vector2.Distance(transform.position, currentWaypoint);
			if (dist < pointTreshold)
			{
                // At most one waypoint is passed per frame.
                targetIndex++;
				if (targetIndex >= path.Length)
				{
                    // Reaching the end requests a fresh path, so the unit keeps chasing until
                    // disableFollow is set.
                    if (!disableFollow)
                    {
                        Follow();
                    }
					yield break;
				}
				currentWaypoint = path[targetIndex];
			}
            // Normalized so the step length depends only on speed, not on how far away the
            // waypoint is.
            Vector3 dir = (currentWaypoint - transform.position).normalized;
            // Each step is speed times the frame's time. At 30 and 0.02 s that is 0.6 units.
            rb2D.MovePosition(transform.position + dir * (speed * Time.deltaTime));
            yield return null;
        }
	}

	public void OnDrawGizmos()
	{
		if (path != null && drawGizmos)
		{
			// Draws only the waypoints not yet reached, linking the first of them to the unit's
			// current position.
			for (int i = targetIndex; i < path.Length; i++)
			{
				Gizmos.color = Color.black;
				Gizmos.DrawCube(path[i], Vector3.one);

				if (i == targetIndex)
				{
                    Gizmos.DrawLine(transform.position, path[i]);
				}
				else
				{
					Gizmos.DrawLine(path[i - 1], path[i]);
				}
			}
		}
	}
}
