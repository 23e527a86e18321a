/*
 * A networked player component that stores position, camera rotation and movement flags. Its
 * static queries give the player's feet cell, the toolbar slot indices, and how many active quest
 * conditions ask for a given resource. The nested AuthorityInventory keeps an inventory save
 * snapshot: Sync refreshes it and SaveToInfoList hands it back. GetPlayerFeetPosition needs Awake
 * to have registered an instance first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class PlayerState : NetworkBehaviour
{
    public static PlayerState instance;

    public Vector3 lastPos;
    public Vector3 lastCamRot;
    public SaveState.ToolbarSettingsData toolbarWindow;
    public bool isInElevator;
    public bool isSpawning;
    public bool inRailrunner;
    public bool isInPod;
    public List<ResourceInfo> autoEquippedResources = new List<ResourceInfo>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3Int GetPlayerFeetPosition()
    {
        // Each axis is floored, so (1.7, -0.2, 3.0) becomes (1, -1, 3) rather than being truncated
        // toward zero.
        return Vector3Int.FloorToInt(instance.lastPos);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<int> unlockedActionIndices()
    {
        // Uses the maximum capacity when there is no player or toolbar. The result runs from 0 to
        // capacity-1, so capacity 4 gives [0, 1, 2, 3].
        int capacity = Player.instance != null && Player.instance.toolbar != null ? Player.instance.toolbar.toolbarCapacity : SaveState.ToolbarSettingsData.MAX_CAPACITY;
        List<int> indices = new List<int>();
        for (int i = 0; i < capacity; i++)
            indices.Add(i);
        return indices;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int MatchingTaskRequirementCount(ResourceInfo info)
    {
        int count = 0;
        for (int i = 0; i < PlayerQuestSystem.instance.GetNumActiveQuests(); i++)
        {
            foreach (ProgressionCondition condition in PlayerQuestSystem.instance.NthActiveQuest(i).endConditions)
            {
                // Each matching condition is counted, so one quest with two gates for the same
                // resource adds 2.
                if (condition is OnResourceFilledIntoResourceGate gate && gate.resType == info)
                    count++;
            }
        }
        return count;
    }

    public class AuthorityInventory
    {
        public static AuthorityInventory Instance = new AuthorityInventory();

        public SaveState.InventorySaveInfo saveInfo = new SaveState.InventorySaveInfo();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Sync()
        {
            // Replaces the whole snapshot, and SaveToInfoList returns whatever the most recent
            // Sync stored.
            Instance.saveInfo = Player.instance.inventory.myInv.WriteToSave();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaveState.InventorySaveInfo SaveToInfoList()
        {
            return saveInfo;
        }
    }
}
