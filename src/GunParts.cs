using UnityEngine;

//Parts of a gun prefab that ShootingManager needs to hold it and fire from it
public class GunParts : MonoBehaviour
{
    public GameObject FlashObject;
    public GameObject BarrelTip;
    public GameObject LeftHandle;
    public GameObject RightHandle;
}
