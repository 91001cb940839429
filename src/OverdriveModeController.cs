/*
 * Keeps a meter between 0 and 0.75 that rises 0.05 per pickup while overdrive is off. Reset pauses
 * pickup spawning, clears off-screen pickups and drains the meter linearly to 0 over the given
 * duration before spawning resumes.
 */
using UnityEngine;
using System.Collections;

public class OverdriveModeController : MonoBehaviour {
    public GameObject GameManager;

    private float pickupsCollected, max, min;
    private bool overDrive;
    private PickupSpawner pickups;
    
    // Use this for initialization
    void Start () {
        max = 0.75f;
        min = 0f;
        pickups = GameManager.GetComponent<PickupSpawner>();
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    public void increaseCount()
    {
        if (!overDrive)
        {
            // Fifteen pickups fill the meter, since 15 × 0.05 = 0.75.
            pickupsCollected += 0.05f;
        }
        pickupsCollected = Mathf.Clamp(pickupsCollected, min, max);
    }

    IEnumerator Reset(float duration)
    {
        pickups.spawnActive = false;
        pickups.DisableActive();
        float currentTime = 0.0f;
        float start = pickupsCollected;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // The fraction reaches 1 at the end; with start 0.75 and duration 2, the meter reads
            // 0.375 after 1 s.
            pickupsCollected = Mathf.Lerp(start, min, currentTime / duration);
            yield return null;
        }
        overDrive = false;
        pickups.spawnActive = true;
    }
}
