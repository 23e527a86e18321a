/*
 * Singleton game component holding shared game flags and references, plus coroutine helpers that
 * run an action after a delay, after one frame, or after one frame only if watched objects
 * survive. Static helpers look up a resource or recipe by unique id, format large numbers with B,
 * M or K suffixes and check network authority, while instance helpers map a world position to a
 * grid cell and set the toolbar's hovered resource from an inventory slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PropStreaming;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager _main;
    public static bool isLoading;
    public static bool tutorialMode;
    public static bool isMultiplayerClient;

    public PlayerCheats cheats;
    public PlayerDigger playerDigger;
    public PlayerQuestSystem PlayerQuestSystem;
    public Player ReferencedPlayer;
    public bool isConstructing;
    public bool advanceMode;
    public GridManager grid;

    public static Dictionary<InstanceLookup, ScannableFragment> scanLookup = new Dictionary<InstanceLookup, ScannableFragment>();

    public static GameManager instance
    {
        get
        {
            // Creates a new GameObject when none exists; Awake on that new component assigns _main
            // as well.
            if (_main == null)
            {
                _main = new GameObject("GameManager").AddComponent<GameManager>();
            }
            return _main;
        }
    }

    public void Awake()
    {
        // Each Awake overwrites the singleton, so the most recently awoken GameManager is the one
        // returned.
        _main = this;
    }

    public void ActionAfterDelay(float delay, Action action)
    {
        StartCoroutine(RunActionAfterDelay(delay, action));
    }

    private IEnumerator RunActionAfterDelay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    public void ActionAfterNextMonoUpdate(Action action)
    {
        StartCoroutine(RunActionAfterNextMonoUpdate(action));
    }

    private IEnumerator RunActionAfterNextMonoUpdate(Action action)
    {
        yield return null;
        action?.Invoke();
    }

    /// <summary>
    /// The four objects are watched across the frame; doAction false skips scheduling entirely.
    /// </summary>
    public void ActionAfter1Frame(UnityEngine.Object owner, UnityEngine.Object grid, UnityEngine.Object container, UnityEngine.Object parent, Action action, bool doAction = true)
    {
        if (doAction)
        {
            StartCoroutine(RunActionAfter1Frame(new[] { owner, grid, container, parent }, action));
        }
    }

    private IEnumerator RunActionAfter1Frame(UnityEngine.Object[] owners, Action action)
    {
        // Records which objects were alive before the wait, so a null argument never cancels; only
        // one that was alive and is destroyed by the next frame stops the action.
        bool[] wasAlive = Array.ConvertAll(owners, owner => owner != null);
        yield return null;
        for (int i = 0; i < owners.Length; i++)
        {
            if (wasAlive[i] && owners[i] == null)
            {
                yield break;
            }
        }
        action?.Invoke();
    }

    public bool IsInAdvanceMode()
    {
        return advanceMode;
    }

    public static UniqueIdScriptableObject GetUniqueObject(int uniqueId)
    {
        ResourceInfo resource = SaveState.GetResInfoFromId(uniqueId);
        if (resource != null)
        {
            return resource;
        }
        // Falls back to recipe entries when no resource has the id; Find gives null when none
        // match.
        return GameDefines.instance.schematicsRecipeEntries.Find(recipe => recipe.uniqueId == uniqueId);
    }

    public static string ConvertBigNumbersToString(double amount)
    {
        // Examples: 1,234,567,890 gives "1.2B", 2,500,000 gives "2.5M", 15,300 gives "15.3K";
        // below 10,000 the value is rounded whole, so 9,999 stays "9999".
        if (amount >= 1000000000d)
        {
            return (amount / 1000000000d).ToString("0.#") + "B";
        }
        if (amount >= 1000000d)
        {
            return (amount / 1000000d).ToString("0.#") + "M";
        }
        if (amount >= 10000d)
        {
            return (amount / 1000d).ToString("0.#") + "K";
        }
        return amount.ToString("0");
    }

    public static GameObject GetObjectInScene(string objectName)
    {
        return GameObject.Find(objectName);
    }

    public Vector3Int WorldToGrid(Vector3 worldPos)
    {
        // Floors each axis, so (-0.5, 2.9, 1) maps to (-1, 2, 1).
        return Vector3Int.FloorToInt(worldPos);
    }

    public void ShowInfoOnGridItem(int index, GenericMachineInstanceRef machine = default, int inventoryIndex = 0)
    {
        // An invalid machine ref makes the player's own inventory the source.
        Inventory inv = machine.IsValid() ? machine.GetInventory(inventoryIndex) : Player.instance.inventory.myInv;
        // Out-of-range indices, negatives included, clear the hovered resource to null.
        Player.instance.toolbar._hoveredResource = index >= 0 && index < inv.numSlots ? SaveState.GetResInfoFromId(inv.myStacks[index].id) : null;
    }

    public static bool IsTrueAndCheckNetworkAuthority(Mirror.NetworkBehaviour playerState)
    {
        // True when there is no state, no active client, or the state has authority, so offline
        // play passes.
        return playerState == null || !Mirror.NetworkClient.active || playerState.hasAuthority;
    }
}
