using UnityEngine;

public class PickupLife : MonoBehaviour {
    private Renderer sprite;

    void OnEnable()
    {
        sprite = GetComponent<Renderer>();
        sprite.enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Hiding the pickup and disabling its collider first prevents a second trigger while it is
        // still active.
        sprite.enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;

        // Touching the floor only despawns the pickup. Anything else despawns it too, and heals
        // while the player is alive.
        if (other.gameObject.name != "Floor")
        {
            if (!Player.IsDead)
            {
                SoundManager.instance.SoundFX[3].PlaySFX();
                PlayerDeath.instance.pickupHealth();
            }
            gameObject.SetActive(false);
        } else
        {
            gameObject.SetActive(false);
        }
    }
}
