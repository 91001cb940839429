/*
 * Reads the saved SFX_ON and MUSIC_ON values and sets the mute flag on every sound-effect source
 * of SoundManager and on each music source. instance finds the component once and keeps it.
 */
using UnityEngine;

//Mutes or unmutes sound effects and music from the saved settings (1 is off)
public class AudioControls : MonoBehaviour
{
    public AudioSource[] Music;

    private static AudioControls _instance;

    public static AudioControls instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioControls>();
            }
            return _instance;
        }
    }

    public void CheckSFXPreferences()
    {
        foreach (SoundEffect sound in SoundManager.instance.SoundFX)
        {
            // A key never saved reads as 0, so sounds stay unmuted until the value is set to 1.
            sound.Source.mute = PlayerPrefs.GetInt("SFX_ON") == 1;
        }
    }

    public void CheckMusicPreferences()
    {
        foreach (AudioSource music in Music)
        {
            music.mute = PlayerPrefs.GetInt("MUSIC_ON") == 1;
        }
    }
}
