/*
 * Copies the stored audio and control settings onto UI toggles at startup and writes them back
 * when the toggles change. Each change is passed to AudioControls or PlayerControls and sent as an
 * analytics event. The audio keys store 0 for on and 1 for off; BUTTONS_OFF stores 0 for button
 * controls and 1 for swipes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PlayerPreferences : MonoBehaviour {

    public Toggle sfxToggle, musicToggle,buttonsToggle,swipesToggle;

    private void Awake()
    {
        // check player prefs at awake to see what toggles are on (music, sfs, controls)
        if (PlayerPrefs.GetInt("MUSIC_ON") == 1)
        {
            musicToggle.isOn = false;
        }
        else if (PlayerPrefs.GetInt("MUSIC_ON") == 0)
        {
            musicToggle.isOn = true;
        }
        if (PlayerPrefs.GetInt("SFX_ON") == 1)
        {
            sfxToggle.isOn = false;
        }
        else if (PlayerPrefs.GetInt("SFX_ON") == 0)
        {
            sfxToggle.isOn = true;
        }

        if (PlayerPrefs.GetInt("BUTTONS_OFF") == 0)
        {
            buttonsToggle.isOn = true;
            swipesToggle.isOn = false;
        }else if (PlayerPrefs.GetInt("BUTTONS_OFF") == 1)
        {
            buttonsToggle.isOn = false;
            swipesToggle.isOn = true;
        }

        AudioControls.instance.CheckSFXPreferences();
        AudioControls.instance.CheckMusicPreferences();

    }
    public void ToggleSFX(Toggle toggle)
    {
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("SFX_ON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("SFX_ON", 1);
        }
        AudioControls.instance.CheckSFXPreferences();
        // The event carries the stored value, so 0 means sound on.
        Analytics.CustomEvent("ToggleSFXClick", new Dictionary<string, object>
    {
        { "sfxOnOff", PlayerPrefs.GetInt("SFX_ON") }
    });
    }
    public void ToggleMusic(Toggle toggle)
    {
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("MUSIC_ON", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MUSIC_ON", 1);
        }
        AudioControls.instance.CheckMusicPreferences();
        Analytics.CustomEvent("ToggleMusicClick", new Dictionary<string, object>
    {
        { "musicOnOff", PlayerPrefs.GetInt("MUSIC_ON") }
    });
    }

    /// <summary>
    /// Sets the static flag that PlayerControls reads every frame, so the switch takes effect at
    /// once as well as being saved.
    /// </summary>
    public void ToggleButtonControls(Toggle toggle)
    {
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("BUTTONS_OFF", 0);
            PlayerControls.useButtonControls = true;
        }
        else
        {
            PlayerPrefs.SetInt("BUTTONS_OFF", 1);
            PlayerControls.useButtonControls = false;
        }
        // Send analytics event
        Analytics.CustomEvent("ControlsOptionsSwitch", new Dictionary<string, object>
    {
        { "useButtonControls", PlayerControls.useButtonControls }
    });
    }

}
