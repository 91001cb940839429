/*
 * Keeps a pool of life pickups under a new empty parent object, filled with 30 inactive copies on
 * each enable. SpawnAmmo places pickups on a random run of consecutive walkable nodes near the end
 * of Grid.walkableNodes, sometimes putting a weapon pickup other than the current gun on the first
 * node. DisableActive deactivates active pickups that are outside the camera view.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupSpawner : MonoBehaviour {
    public List<GameObject> WeaponPickups;
    public GameObject LifePickupPrefab;
    [HideInInspector]
    public List<GameObject> ActiveAmmo;
    [HideInInspector]
    public bool spawnActive;

    private GameObject PickupsPoolFolder;
    private List<Node> walkableNodes;
    private GameObject newAmmo;

    void OnEnable()
    {
        spawnActive = true;
        PickupsPoolFolder = new GameObject();
        CreateAmmoPool();
    }

    private void CreateAmmoPool()
    {
        ActiveAmmo = new List<GameObject>();
        for (int i = 0; i < 30; i++)
        {
            newAmmo = Instantiate(LifePickupPrefab);
            // Appends the index to the name so pooled copies can be told apart.
            newAmmo.name += i;
            newAmmo.SetActive(false);
            ActiveAmmo.Add(newAmmo);
            newAmmo.transform.parent = PickupsPoolFolder.transform;
        }
    }

    /// <summary>
    /// Returns the first inactive pooled pickup; when all are in use it grows the pool by one, so a
    /// caller always gets an object.
    /// </summary>
    private GameObject pooledAmmo()
    {
        for (int i = 0; i < ActiveAmmo.Count; i++)
        {
            if (ActiveAmmo[i] != null && ActiveAmmo[i].activeInHierarchy == false)
            {
                return ActiveAmmo[i];
            }
        }

        newAmmo = Instantiate(LifePickupPrefab);
        newAmmo.SetActive(false);
        newAmmo.transform.parent = PickupsPoolFolder.transform;
        ActiveAmmo.Add(newAmmo);
        return newAmmo;
    }

    public void SpawnAmmo()
    {
        if (spawnActive)
        {
            walkableNodes = Grid.walkableNodes;

            // The integer overload excludes the max, giving 1 to 19. With 100 nodes and 5 chosen,
            // starterIndex is 94 and nodes 94 to 98 are used.
            int chosenNodeNumber = Random.Range(1, 20);
            int starterIndex = walkableNodes.Count - chosenNodeNumber - 1;
            int activeWeaponIndx = -1;

            // About a 40% chance that this spawn includes a weapon.
            if (Random.value > 0.6)
            {
                List<int> weaponOptions = new List<int>();

                // The current gun is skipped, so there must be at least one other weapon in
                // WeaponPickups to choose from.
                for (int i = 0; i < WeaponPickups.Count; i++)
                {
                    if (i != ShootingManager.activeGunIndx)
                    {
                        weaponOptions.Add(i);
                    }
                }

                activeWeaponIndx = weaponOptions[Random.Range(0, weaponOptions.Count)];
            }

            for (int i = 0; i < chosenNodeNumber; i++)
            {
                Vector3 tempPos;
                if (starterIndex + i <= walkableNodes.Count)
                {
                    tempPos = walkableNodes[starterIndex + i].worldPosition;
                    if (activeWeaponIndx > -1 && i == 0)
                    {
                        // Weapon pickups are created fresh and do not come from the pool.
                        GameObject.Instantiate(WeaponPickups[activeWeaponIndx], tempPos, Quaternion.identity);
                    } else
                    {
                        GameObject TempObj = pooledAmmo();
                        TempObj.transform.position = tempPos;
                        TempObj.SetActive(true);
                    }
                }
            }
        }
    }

    #region Ammo Disable
    public void DisableActive()
    {
        for (int i = 0; i < ActiveAmmo.Count; i++)
        {
            // Pickups still visible on screen stay active.
            if (ActiveAmmo[i].activeInHierarchy && !isOnScreen(ActiveAmmo[i].transform.position))
            {
                ActiveAmmo[i].SetActive(false);
            }
        }
    }

    bool isOnScreen(Vector3 objPosition)
    {
        var cameraPos = Camera.main.WorldToViewportPoint(objPosition);
        // Viewport bounds are strict, so a pickup exactly on a screen edge counts as off-screen.
        bool isVisible = cameraPos.x > 0f && cameraPos.x < 1f && cameraPos.y > 0f && cameraPos.y < 1f;
        return isVisible;
    }
    #endregion
}
