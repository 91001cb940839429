using UnityEngine;

//A weapon the player can equip; ShootingManager takes its settings in SetGun
public class WeaponObject : ScriptableObject
{
    public float fireRate;
    public bool twoHanded;
    public string bulletPattern;
    public float kickBack;
    public int damage;
    public float bulletLifeLenght;
    public float burstLength;
    public float reloadTime;
    public GameObject gunPrefab;
    public bool shootsRockets;
    public int SoundFXIndex;
}
