/*
 * InitPlayerAnimations gathers every Animator under each element of the player's active costume,
 * found by name below the player. The dash and float methods then set the float IsDashing on all
 * of them, 2 while dashing and 0 while floating. Init must run after a costume is chosen, or these
 * calls reach an empty or outdated list.
 */
using UnityEngine;
using System.Collections.Generic;

//Drives the animators of the active costume's elements
public class PlayerAnimations : MonoBehaviour
{
    private List<Animator> costumeAnimators = new List<Animator>();

    private static PlayerAnimations _instance;

    public static PlayerAnimations instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerAnimations>();
            }
            return _instance;
        }
    }

    public void InitPlayerAnimations()
    {
        // Clearing first keeps a repeated call from adding the same animators twice.
        costumeAnimators.Clear();
        foreach (GameObject costumeElement in Player.ActiveCostume.CostumeElements)
        {
            costumeAnimators.AddRange(Player.instance.transform.FindDeepChild(costumeElement.name).GetComponentsInChildren<Animator>());
        }
    }

    public void PlayerIsDashing()
    {
        foreach (Animator animator in costumeAnimators)
        {
            animator.SetFloat("IsDashing", 2);
        }
    }

    public void PlayerIsFloating()
    {
        foreach (Animator animator in costumeAnimators)
        {
            animator.SetFloat("IsDashing", 0);
        }
    }
}
