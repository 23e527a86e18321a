/*
 * Holds per-player state: an inventory exposed through a getter-only property, a status auto-hide
 * flag, and sets of task ids and shortcut recipes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    [SerializeField] public PlayerInventory _inventory = new PlayerInventory();

    public PlayerInventory inventory
    {
        get
        {
            return _inventory;
        }
    }

    public bool autoHideStatus;

    public HashSet<int> lastViewedTasks = new HashSet<int>();

    public HashSet<ResourceInfo> knownShortcutRecipes = new HashSet<ResourceInfo>();
}
