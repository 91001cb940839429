using UnityEngine;

/// <summary>
/// This only exposes an AudioSources array in the Inspector. Its Start and Update do nothing.
/// </summary>
public class MusicDebugger : MonoBehaviour {
    public AudioSource[] AudioSources;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
