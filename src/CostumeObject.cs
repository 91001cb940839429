using UnityEngine;

//A costume: its elements are found by name under the player and shown when it is active
public class CostumeObject : ScriptableObject
{
    public GameObject[] CostumeElements;
}
