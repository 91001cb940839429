using UnityEngine;

//Holds the game's sound effects; scripts play them by index
public class SoundManager : MonoBehaviour
{
    public SoundEffect[] SoundFX;

    private static SoundManager _instance;

    public static SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }
}
