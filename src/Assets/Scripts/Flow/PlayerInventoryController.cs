/*
 * Gives lazy access to one PlayerInventoryController. InitializeStartingItems fills the player's
 * inventory from the current level's starting resources, once.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerInventoryController : MonoBehaviour
{
    public static PlayerInventoryController _instance;

    public static PlayerInventoryController instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PlayerInventoryController").AddComponent<PlayerInventoryController>();
            }
            return _instance;
        }
    }

    public bool needsInitialization;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializeStartingItems()
    {
        // The flag is cleared only after a player is confirmed, so a call made before the player
        // exists leaves initialization pending for a later call.
        if (!needsInitialization || Player.instance == null)
        {
            return;
        }

        needsInitialization = false;
        var inventory = Player.instance.inventory;
        FlowManager.instance.curLevel.startingResources.InitializeInventory(ref inventory);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator TrackUntilScannersFreezeItem()
    {
        yield break;
    }
}
