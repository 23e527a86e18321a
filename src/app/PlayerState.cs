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
        return Vector3Int.FloorToInt(instance.lastPos);
    }

    public class AuthorityInventory
    {
        public static AuthorityInventory Instance = new AuthorityInventory();

        public SaveState.InventorySaveInfo saveInfo = new SaveState.InventorySaveInfo();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Sync()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaveState.InventorySaveInfo SaveToInfoList()
        {
            return saveInfo;
        }
    }
}
