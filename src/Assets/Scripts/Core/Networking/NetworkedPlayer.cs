/*
 * Represents one connected player over Mirror and carries the player's inventory, toolbar and
 * pending-change state. When the server starts the object, it serializes the whole SaveState to
 * JSON and streams it to the owning client in chunks, one per frame, through a TargetRpc. That RPC
 * appends each chunk to OctreeUpdate's queued data and marks the save complete on the last one. On
 * client start it wraps the synced inventory in a ServerInventory, adds a PlayerCrafting component
 * and creates the pending-change containers. ClearPendingAction finalizes or rolls back one
 * action, then resets every pending container together.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Newtonsoft.Json;
using Steamworks;
using static SaveState;

public class NetworkedPlayer : NetworkBehaviour
{
    [SyncVar]
    public string NetworkID;

    public bool finishedLoading;

    public const string PLAYER_JOINED_GAME_MESSAGE = "{0} has Joined the Game";
    public const string PLAYER_LEFT_GAME_MESSAGE = "{0} has Left the Game";

    public PlatformUserId playerID;
    public NetworkedThirdPerson display;

    public bool FinishedLoading { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => finishedLoading; 
    }

    public NetworkConnection connection;

    /// <summary>
    /// Keyed by slot index; LoadInventoryFromSave fills it with keys 0 to n-1 in save order.
    /// </summary>
    public readonly SyncDictionary<int, NetworkInventorySlot> networkedInventory = new SyncDictionary<int, NetworkInventorySlot>();
    public ServerInventory serverInventory;
    public PlayerCrafting serverCrafting;
    public NetworkInventorySlot mouseBuffer;

    /// <summary>
    /// When set, the next Update logs every synced slot, pushes it into the local inventory and
    /// clears the flag, so one refresh happens per set.
    /// </summary>
    public bool flagForInvRefresh;

    public ToolbarSettingsData toolbarSettings;

    public Dictionary<string, NetworkAction> pendingActions;
    public Dictionary<uint, MachineInventoryChange> pendingMachineInventory;
    public List<NetworkInventorySlot> pendingPlayerInventory;
    public MouseBufferChange pendingMouseBuffer;

    public float timeSinceToolbarUpdated = 0;
    public const float TOOLBAR_REFRESH_INTERVAL = 5f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Runs on every instance that wakes, so the player count grows once per spawned player
        // object; OnStopServer reports this count to analytics.
        WorldManager.instance.worldOptions.options[NetStatics.PLAYERCOUNT_OPTION]++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStartClient()
    {
        // Skips setup if serverInventory is already assigned, so a second start neither replaces
        // the inventory wrapper nor adds another PlayerCrafting component.
        if(serverInventory != null)
        {
            // Already Initialized (host)
            return;
        }

        mouseBuffer = new NetworkInventorySlot(0, 0, 0, 0, 0);
        // The wrapper is built over the synced dictionary, so it works on the replicated slots
        // rather than a separate copy.
        serverInventory = new ServerInventory(networkedInventory);
        serverCrafting = gameObject.AddComponent<PlayerCrafting>();
        serverCrafting.Init(serverInventory, false);

        pendingActions = new Dictionary<string, NetworkAction>();
        pendingMachineInventory = new Dictionary<uint, MachineInventoryChange>();
        pendingPlayerInventory = new List<NetworkInventorySlot>();
        pendingMouseBuffer = new MouseBufferChange();

        // Registers under NetworkID; a later player with the same ID replaces this entry.
        NetworkMapSharedClient.Instance.players[NetworkID] = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStartLocalPlayer()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStartServer()
    {
        // The owning client receives the world state as soon as the server spawns its player.
        StartCoroutine(SendSaveString(connectionToClient));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStopAuthority()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void UpdateToolbarSettings(SaveState.ToolbarSettingsData toolbar)
    {
        toolbarSettings = toolbar;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void UpdateToolbarSelection( int selectedIndex)
    {
        // Unlike UpdateToolbarIndex, this also tells ServerToolbarManager to apply the new
        // selection for this player.
        toolbarSettings.selectedToolbar = selectedIndex;
        ServerToolbarManager.UpdateToolbarForPlayer(this, selectedIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void UpdateToolbarIndex(int selectedIndex)
    {
        toolbarSettings.selectedToolbar = selectedIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void RequestInitialSaveData(NetworkConnectionToClient sender=null)
    {
        // Mirror fills a NetworkConnectionToClient parameter on a Command with the calling
        // connection, so the data goes back to whoever asked.
        StartCoroutine(SendSaveString(sender));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator SendSaveString(NetworkConnectionToClient sender)
    {
        string saveString = JsonConvert.SerializeObject(SaveState.instance, Formatting.None);

        // Chunk count rounds up: with a limit of 1000 and a 2500-character string, 2.5 becomes 3
        // chunks. An empty string gives 0 chunks, so no RPC is sent and the client never marks the
        // save as finished.
        int numTotal = (int)Mathf.Ceil((float)saveString.Length/NetStatics.MAX_BATCH_VOXEL_PACKET_SIZE);
        
        for(int i=0;i<numTotal; i++)
        {
            // Full chunks except the last; in the 2500/1000 example the third chunk is 2500 - 2000
            // = 500 characters.
            int lengthToSend = Mathf.Min(saveString.Length - NetStatics.MAX_BATCH_VOXEL_PACKET_SIZE * i, NetStatics.MAX_BATCH_VOXEL_PACKET_SIZE);

            LoadInitialSaveDataFromServer(sender, saveString.Substring(i*(int)NetStatics.MAX_BATCH_VOXEL_PACKET_SIZE, lengthToSend), i, numTotal);
            // Sends one chunk per frame instead of the whole save in a single frame.
            yield return null;
        }
    }

    #region Client
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStopClient()
    {
        // Only the instance the local client has authority over autosaves, so stopping remote
        // players' objects does not trigger a save.
        if (hasAuthority)
        {
            SaveState.AutoSave();
        }
        UISoundPlayer._instance.PlayJoinLeaveGame(NickNameServer.PlayerPrettyPrint(NetworkID, false), playerID.id, false);
    }
    #endregion

    #region Server
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStopServer()
    {
        UISoundPlayer._instance.PlayJoinLeaveGame(NickNameServer.PlayerPrettyPrint(NetworkID, false), playerID.id, false);
        GameAnalyticsManager.RecordDesignEvent("Multiplayer:LeaveGame", 1, scaleValue: WorldManager.instance.worldOptions.options[NetStatics.PLAYERCOUNT_OPTION]);
    }
    #endregion

    #region Client and Server
    [MethodImpl(MethodImplOptions.NoInlining)]
    [TargetRpc(channel=Channels.Reliable)]
    public void LoadInitialSaveDataFromServer(NetworkConnection connection, string partialData, int index, int numTotal)
    {
        //Sender is the server, do nothing for now...
        if(isServer)
        {
            return;
        }

        //First batch
        if(index == 0)
        {
            //Enable world mode overly to display screenshot
            UserInterfaceManager._instance.SetUIMode(UserInterfaceManager.WORLD_MODE);
            // The first chunk switches to world mode and initializes jobs before any data is
            // queued. This relies on chunks arriving in index order, which Mirror's reliable
            // channel keeps.
            WorldJobManager.Init();
        }

        // Chunks are concatenated; the JSON is complete only once the last one arrives.
        OctreeUpdate._instance.queuedData += partialData;
                
        // The last chunk has index numTotal - 1; it flags the queued save as complete and returns
        // to play mode.
        if(index+1 == numTotal)
        {
            OctreeUpdate._instance.currentSaveStateFinished = true;
            UserInterfaceManager._instance.SetUIMode(UserInterfaceManager.PLAY_MODE);
        }
    }
    #endregion
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPlayerFinishedLoading()
    {
        finishedLoading = true;
        // Re-applies the current synced displayModel value through the same handler the SyncVar
        // hook uses.
        display.DisplayPlayer(false, display.displayModel);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DisplayInventory(InventoryWrapper inv, bool delta)
    {
        UserInterfaceManager._instance.SetUIMode(UserInterfaceManager.PLAY_MODE);
        inv.RefreshUI();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DisplayInventory(ICollection<NetworkInventorySlot> slots, bool delta)
    {
        // A null collection returns before the UI mode changes.
        if(slots == null)
        {
            return;
        }
        
        UserInterfaceManager._instance.SetUIMode(UserInterfaceManager.PLAY_MODE);
        foreach(var slot in slots)
        {
            // Each slot is applied one at a time to the local player's inventory.
            Player._instance.inventory.SetFromNetwork(slot, false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddPendingAction(NetworkAction action)
    {
        // Dictionary.Add throws if an action with the same actionID is still pending.
        pendingActions.Add(action.actionID, action);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearPendingAction(string actionID, bool successful)
    {
        // An unknown ID is a no-op and leaves the pending inventory and mouse-buffer changes
        // untouched.
        if (!pendingActions.ContainsKey(actionID))
        {
            return;
        }
        if (successful)
        {
            pendingActions[actionID].FinalizePendingAction();
        }
        else
        {
            //Restore context
            pendingActions[actionID].CleanupPendingAction();
        }
        // The pending machine, inventory and mouse-buffer changes are shared by all actions, so
        // clearing any one action resets all of them.
        pendingActions.Remove(actionID);
        pendingMachineInventory.Clear();
        pendingPlayerInventory.Clear();
        pendingMouseBuffer = new MouseBufferChange();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        timeSinceToolbarUpdated += Time.deltaTime;
        // The timer keeps counting between presses, so L refreshes the toolbar UI at most once
        // every 5 seconds.
        if(Input.GetKeyDown(KeyCode.L) && timeSinceToolbarUpdated > TOOLBAR_REFRESH_INTERVAL)
        {
            timeSinceToolbarUpdated = 0;
            ToolbarUI optionsImage = Player._instance.toolbar.ui;
            optionsImage.Refresh();
        }

        if (flagForInvRefresh)
        {
            foreach (KeyValuePair<int,NetworkInventorySlot> item in networkedInventory)
            {
                Debug.Log($"Need to fill inventory for slot {item.Key}: {item.Value.resID}, {item.Value.quantity}");
            }
            DisplayInventory(networkedInventory.Values, false);

            flagForInvRefresh = false;
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToSaveFile(ref PlayerSaveInfo saveData)
    {
        // The save entry is identified by the connection's numeric ID as a string.
        saveData.id = connection.connectionId.ToString();
        saveData.inventory = serverInventory.GetInventory();
        saveData.toolbar = toolbarSettings;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PlayerSaveInfo LoadOrCreateSaveFile()
    {
        // Returns a fresh record holding only the ID; nothing is read from disk here.
        PlayerSaveInfo load = new PlayerSaveInfo { id = connection.connectionId.ToString() };
        return load;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadInventoryFromSave(PlayerSaveInfo saveData)
    {
        // A null or empty saved inventory leaves the synced dictionary as it is and only refreshes
        // the display.
        if (saveData.inventory != null && saveData.inventory.stacks.Count>0)
        {
            //Load from save - on other, copy the reference to the inventory to the object here
            networkedInventory.Clear();
            for (int i = 0; i < saveData.inventory.stacks.Count;i++)
            {
                // The list position i is both the dictionary key and the slot index inside the
                // slot.
                networkedInventory.Add(i, new NetworkInventorySlot(saveData.inventory.stacks[i].resourceID, saveData.inventory.stacks[i].count, 0, i, 0));
            }
        }
        else
        {
            Debug.Log("No Inventory Save Found");
            DisplayInventory(networkedInventory.Values, false);
        }
    }

    public ServerInventory Inventory => serverInventory;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UINotifications.PlayerID GetPlayerUINotificationId()
    {
        return new UINotifications.PlayerID(NetworkID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Command]
    public void CmdPushVoxelsUp(List<TerrainCell> voxels)
    {
        TerrainData.LocalPushVoxelsUp(voxels);
    }
}
