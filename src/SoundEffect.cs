using UnityEngine;

//One of SoundManager's sound effects
[System.Serializable]
public class SoundEffect
{
    public AudioSource Source;

    public void PlaySFX()
    {
        Source.Play();
    }
}
