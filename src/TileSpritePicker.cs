using UnityEngine;

/* picking random sprite for various tile objects, simple code */
public class TileSpritePicker : MonoBehaviour
{
    public Sprite[] Sprites;

    private void OnEnable()
    {
        // The int Range excludes its max, so any sprite can come up; the sprite is picked again on
        // every enable.
        int picked = Random.Range(0, Sprites.Length);
        GetComponent<SpriteRenderer>().sprite = Sprites[picked];
    }
}
