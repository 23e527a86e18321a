/*
 * Tracks whether this game instance is hosting, connected as a client or offline. It starts and
 * tears down networking through one of several lobby backends, chosen by flags on the assigned
 * LobbyConnector. Awake keeps a single persistent instance. ConnectAsHost, ConnectAsClient and
 * Disconnect set the static isHost, wasHost and isClient flags, which the network action classes
 * test to decide whether to apply or rebroadcast a change. Lobby creation and joining are
 * asynchronous, and their callbacks open the invite menu; the class also keeps a display name for
 * each platform user.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Mirror;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class NetworkConnector : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake. The static methods below dereference it directly, so a
    /// NetworkConnector must have woken before they are called.
    /// </summary>
    public static NetworkConnector instance;

    /// <summary>
    /// Set true at the end of ConnectAsHost and false in Disconnect; Update returns early while it
    /// is true.
    /// </summary>
    public static bool isHost = false;

    /// <summary>
    /// Disconnect copies isHost into this before clearing it, so it stays true after a host session
    /// ends and becomes false after a client session ends.
    /// </summary>
    public static bool wasHost = false;

    /// <summary>
    /// Set at the very start of ConnectAsClient, before any transport is chosen, and cleared by
    /// Disconnect.
    /// </summary>
    public static bool isClient = false;

    /// <summary>
    /// Replaced with a fresh empty dictionary on each ConnectAsHost and on each Disconnect that
    /// leaves the lobby; nothing in this class adds to it.
    /// </summary>
    public Dictionary<string, NetworkConnection> playerTargets = new Dictionary<string, NetworkConnection>();

    public NetworkConnector.LobbyType playerLobbyPreference;

    /// <summary>
    /// Maintained by UpdateDisplayName and RemoveDisplayName, with one entry per platform user ID.
    /// </summary>
    public Dictionary<PlatformUserId, string> onlineDisplayNames = new Dictionary<PlatformUserId, string>();

    /// <summary>
    /// Backing field for lobbyConnector; assigning it directly skips the NetworkManager settings
    /// copy done by the property setter.
    /// </summary>
    public LobbyConnector lobbyConnectorReference;

    /// <summary>
    /// These wrappers return the live value of the static fields at each read.
    /// </summary>
    public static bool IsHost
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return NetworkConnector.isHost;
        }
    }

    public static bool WasHost
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return NetworkConnector.wasHost;
        }
    }

    public static bool IsClient
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return NetworkConnector.isClient;
        }
    }

    /// <summary>
    /// True whenever the platform lobby holds a current lobby object, whether or not a host or
    /// client session has started.
    /// </summary>
    public static bool IsInLobby
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return PlatformManager.instance.platformLobby.CurrentLobby != null;
        }
    }

    public static PlatformLobby Lobby
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return PlatformManager.instance.platformLobby.CurrentLobby;
        }
    }

    /// <summary>
    /// Setting a non-null connector copies its logErrors, autoStartServerBuild and
    /// dontDestroyOnLoad values onto the NetworkManager singleton; setting null only clears the
    /// reference.
    /// </summary>
    public LobbyConnector lobbyConnector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.lobbyConnectorReference;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.lobbyConnectorReference = value;
            if (this.lobbyConnectorReference != null)
            {
                NetworkManager.singleton.logErrors = this.lobbyConnectorReference.logErrors;
                NetworkManager.singleton.autoStartServerBuild = this.lobbyConnectorReference.autoStartServerBuild;
                NetworkManager.singleton.dontDestroyOnLoad = this.lobbyConnectorReference.dontDestroyOnLoad;
            }
        }
    }

    /// <summary>
    /// Keeps the first NetworkConnector alive across scene loads and destroys the whole GameObject
    /// of any later duplicate, so instance always refers to the one that survives.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (NetworkConnector.instance != null && NetworkConnector.instance != this)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            // Returning right after Destroy stops the duplicate from overwriting instance.
            return;
        }
        NetworkConnector.instance = this;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (Block_Menu.mainMenuActive)
        {
            SteamLeftMainMenu.instance.OnLeft();
        }
    }

    /// <summary>
    /// Does nothing until a configured lobby connector is assigned, and returns at once while
    /// hosting. As a client it checks the connection each frame, clearing
    /// MachineStateInstance.allowRemoveOwner once the connection is ready and logging every frame
    /// it is null or not ready. Otherwise, pressing the Rewired action "Restock" on the local
    /// player starts a client connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (this.lobbyConnectorReference && this.lobbyConnectorReference.isConfigured)
        {
            string text = "Network Status: ";
            if (NetworkConnector.isHost)
            {
                return;
            }
            if (NetworkConnector.isClient)
            {
                if (NetworkClient.connection != null)
                {
                    if (NetworkClient.connection.isReady)
                    {
                        MachineStateInstance.allowRemoveOwner = false;
                        return;
                    }
                    NetworkLogger.Log("Client Connection not ready", 0);
                }
                else
                {
                    NetworkLogger.Log("Client " + text + " connection is null", 0);
                }
                return;
            }
            // ReInput.isReady and the localPlayer null check keep input from being read before the
            // input system and the local player exist.
            if (ReInput.isReady && Core.localPlayer != null && Core.localPlayer.GetButtonDown("Restock"))
            {
                NetworkConnector.ConnectAsClient();
            }
        }
    }

    /// <summary>
    /// Picks one host transport in priority order. The useSteam path needs a current, valid lobby
    /// and the useEpic path needs CurrentLobby.IsValid. The master-server path creates a lobby
    /// through StartLobby. Otherwise any running network manager is shut down and a plain host is
    /// started on defaultBroadcastPort.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectAsHost()
    {
        MachineStateInstance.allowRemoveOwner = false;
        TrajectoryIndicatorManager.Instance.BecomeNetworkOwner();
        NetworkLogger.Log("Connecting as Host...", 2);
        // Discards any connection targets left from a previous session before a transport starts.
        NetworkConnector.instance.playerTargets = new Dictionary<string, NetworkConnection>();
        if (NetworkConnector.instance.lobbyConnectorReference.logsEnabled)
        {
            NetworkLogger.Log(string.Format("NetworkConnector::ConnectAsHost, lobbyConnector config: {0} useSteam={1} useEpic={2}", NetworkConnector.instance.lobbyConnectorReference.isConfigured, NetworkConnector.instance.lobbyConnector.useSteam, NetworkConnector.instance.lobbyConnector.useEpic), 2);
        }
        if (NetworkConnector.instance.lobbyConnector.useSteam && PlatformManager.instance.platformLobby.CurrentLobby != null && PlatformManager.instance.platformLobby.CurrentLobby.IsValid)
        {
            NetworkLogger.Log("Going to start steam lobby host", 2);
            NetworkServer.StartSteamHost();
        }
        else if (NetworkConnector.instance.lobbyConnector.useEpic && PlatformManager.instance.platformLobby.CurrentLobby.IsValid)
        {
            NetworkLogger.Log("Going to start epic lobby host", 2);
            NetworkServer.StartEpicHost();
        }
        else if (NetworkConnector.instance.lobbyConnector.useMasterServer)
        {
            NetworkLogger.Log("Going to start master server host", 2);
            NetworkConnector.StartLobby();
        }
        else
        {
            // Shutdown runs first so StartHost does not start on top of an existing session.
            NetworkManager.Shutdown();
            NetworkManager.singleton.StartHost(NetworkConnector.instance.lobbyConnector.defaultBroadcastPort);
        }
        // These flags are set as soon as a branch has been started, even when the master-server
        // branch has only begun lobby creation, which completes later in the StartLobby callback.
        NetworkConnector.isHost = true;
        BuildingSnapIndicator.canPlaceThings = true;
        NetworkConnector.wasHost = true;
        Block_Menu.lastLoadedFromHost = null;
        NetworkLogger.Log("Bussin, connected to lobby host", 2);
    }

    /// <summary>
    /// Sets the friend filter to hide friends already in lobbies but keep offline ones, then asks
    /// the platform lobby to create a lobby in the first free slot. On success the callback opens
    /// the invite menu with true. On any other error it opens the menu with false and logs, except
    /// when the message is exactly "Lobby creation cancelled", where it does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartLobby()
    {
        PlatformManager.instance.platformFriends.CurrentFilterOptions = new PlatformFriends.FilterOptions
        {
            ignoreFriendsInLobbies = true,
            ignoreOfflineFriends = false
        };
        PlatformManager.instance.platformLobby.CreateLobby(PlatformManager.instance.platformLobby.FirstFreeLobbySlot(), delegate (PlatformLobby l, SocketError error, string message)
        {
            NetworkLogger.Log("Did Create Lobby", 2);
            if (error == SocketError.Success)
            {
                PlatformManager.instance.immediateInviteMenu.OpenInviteMenu(PlatformManager.instance.immediateInviteMenu.backToMenu, 1, true);
            }
            else if (message != "Lobby creation cancelled")
            {
                PlatformManager.instance.immediateInviteMenu.OpenInviteMenu(PlatformManager.instance.immediateInviteMenu.backToMenu, 1, false);
                NetworkLogger.Log("Can't create lobby: " + message, 0);
            }
        }, null);
    }

    /// <summary>
    /// Joins the given lobby asynchronously, and success opens the invite menu with true. A failure
    /// whose message is not exactly "Lobby join cancelled" logs, opens the menu with false, and
    /// records the current user's own name in onlineDisplayNames.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void JoinLobby(PlatformLobby lobby)
    {
        PlatformManager.instance.platformLobby.JoinLobby(lobby, delegate (PlatformLobby l, SocketError error, string message)
        {
            if (error == SocketError.Success)
            {
                NetworkLogger.Log("Joined Lobby!", 2);
                PlatformManager.instance.immediateInviteMenu.OpenInviteMenu(PlatformManager.instance.immediateInviteMenu.backToMenu, 1, true);
            }
            else if (message != "Lobby join cancelled")
            {
                NetworkLogger.Log("Can't join lobby: " + message, 0);
                PlatformManager.instance.immediateInviteMenu.OpenInviteMenu(PlatformManager.instance.immediateInviteMenu.backToMenu, 1, false);
                NetworkConnector.instance.UpdateDisplayName(PlatformManager.instance.platformUser.CurrentUser.PlatformUserId, PlatformManager.instance.platformUser.CurrentUser.Name);
            }
        }, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InvitePlayer(PlatformUserId player)
    {
        PlatformManager.instance.platformLobby.InviteToLobby(player, false, false);
    }

    /// <summary>
    /// Marks the instance as a client before choosing a transport, so isClient is true even when
    /// nothing gets started. The choice mirrors ConnectAsHost. A valid current lobby with useSteam
    /// starts a client using the lobby ID converted to int, useEpic starts its own client, and
    /// useMasterServer only logs and returns. The fallback points the connector at the menu's
    /// devIpAddress when a MenuManagement instance exists, then starts a local client on
    /// networkPort.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectAsClient()
    {
        MachineStateInstance.allowRemoveOwner = false;
        NetworkLogger.Log("Connecting to lobby host...", 2);
        NetworkConnector.isClient = true;
        NetworkLogger.Log(string.Format("NetworkConnector::ConnectAsClient, lobbyConnector config: {0} useSteam={1} useEpic={2}", NetworkConnector.instance.lobbyConnectorReference.isConfigured, NetworkConnector.instance.lobbyConnector.useSteam, NetworkConnector.instance.lobbyConnector.useEpic), 2);
        if (NetworkConnector.instance.lobbyConnector.useSteam && PlatformManager.instance.platformLobby.CurrentLobby != null && PlatformManager.instance.platformLobby.CurrentLobby.IsValid)
        {
            NetworkLogger.Log("Going to start steam lobby client", 2);
            NetworkClient.StartSteamClient(Convert.ToInt32(NetworkConnector.Lobby.PlatformLobbyId));
            return;
        }
        if (NetworkConnector.instance.lobbyConnector.useEpic && PlatformManager.instance.platformLobby.CurrentLobby.IsValid)
        {
            NetworkLogger.Log("Going to start epic lobby client", 2);
            NetworkClient.StartEpicClient();
            return;
        }
        if (NetworkConnector.instance.lobbyConnector.useMasterServer)
        {
            NetworkLogger.Log("Going to start master server client", 2);
            return;
        }
        NetworkLogger.Log("Going to start localhost client", 2);
        if (MenuManagement.Instance)
        {
            NetworkConnector.instance.lobbyConnector.ChangeIP(MenuManagement.Instance.devIpAddress);
        }
        NetworkClient.StartLocalClient(NetworkConnector.instance.lobbyConnector.networkPort);
    }

    /// <summary>
    /// With an active host or client session, it shuts the network manager down, records wasHost
    /// and clears both flags; when leaveLobby is false it stops there and keeps the lobby.
    /// Otherwise it stops the first enabled backend, checked as useSteam, then useEpic, then
    /// useMasterServer, that still has a current or pending lobby, and resets playerTargets. With
    /// no session it only leaves the lobby, and again only when leaveLobby is true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Disconnect(bool leaveLobby = true)
    {
        MachineStateInstance.allowRemoveOwner = false;
        MonoBehaviour.print(" NetworkConnector.Disconnect leaveLobby isHost " + NetworkConnector.isHost);
        if (NetworkConnector.isHost || NetworkConnector.isClient)
        {
            Block_Database_UI_Menu.canBeLoadedIntoMachines = false;
            NetworkManager.Shutdown();
            // wasHost has to be captured here, before isHost is cleared on the next line.
            NetworkConnector.wasHost = NetworkConnector.isHost;
            NetworkConnector.isHost = false;
            NetworkConnector.isClient = false;
            if (!leaveLobby)
            {
                return;
            }
            TrajectoryIndicatorManager.Instance.RemoveNetworkOwner();
            NetworkLogger.Log(string.Format("NetworkConnector::Disconnect, lobbyConnector config: {0} useSteam = {1} useEpic = {2}", NetworkConnector.instance.lobbyConnectorReference.isConfigured, NetworkConnector.instance.lobbyConnector.useSteam, NetworkConnector.instance.lobbyConnector.useEpic), 2);
            // A nonzero pendingLobbyId also triggers the stop when no current lobby is held.
            if (NetworkConnector.instance.lobbyConnector.useSteam && (PlatformManager.instance.platformLobby.CurrentLobby != null || PlatformManager.instance.platformLobby.pendingLobbyId != 0UL))
            {
                NetworkConnector.instance.lobbyConnector.StopSteamLobby();
            }
            else if (NetworkConnector.instance.lobbyConnector.useEpic && (PlatformManager.instance.platformLobby.CurrentLobby != null || PlatformManager.instance.platformLobby.pendingLobbyId != 0UL))
            {
                NetworkConnector.instance.lobbyConnector.StopEpicLobby();
            }
            else if (NetworkConnector.instance.lobbyConnector.useMasterServer && (PlatformManager.instance.platformLobby.CurrentLobby != null || PlatformManager.instance.platformLobby.pendingLobbyId != 0UL))
            {
                NetworkConnector.instance.lobbyConnector.StopPlayFabLobbyAndServer();
            }
            NetworkConnector.instance.playerTargets = new Dictionary<string, NetworkConnection>();
            NetworkLogger.Log("Disconnected..", 2);
            return;
        }
        else
        {
            if (!leaveLobby)
            {
                return;
            }
            TrajectoryIndicatorManager.Instance.RemoveNetworkOwner();
            NetworkLogger.Log("Shutting down connection...", 2);
            NetworkConnector.instance.lobbyConnector.LeaveLobby();
            return;
        }
    }

    /// <summary>
    /// Re-runs the connect method that matches the current flag, checking host first. Disconnect
    /// clears both flags, so calling this after a Disconnect does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AttemptReconnect()
    {
        if (NetworkConnector.isHost)
        {
            NetworkConnector.ConnectAsHost();
            return;
        }
        else
        {
            if (NetworkConnector.isClient)
            {
                NetworkConnector.ConnectAsClient();
            }
            return;
        }
    }

    /// <summary>
    /// Fetches the friends list under the filter currently set (StartLobby sets one), then requests
    /// rich presence for those friends. Results arrive through menu.OnRecievedFriendsData, with the
    /// menu passed as the state object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RequestFriendsList(FriendsMenu menu)
    {
        List<PlatformUser> friendsListFormated = PlatformManager.instance.platformFriends.GetFriendsListFormated(PlatformManager.instance.platformFriends.CurrentFilterOptions);
        PlatformManager.instance.platformFriends.GetRichPresenceForFriends(friendsListFormated, menu, new Action<PlatformManager.FriendEntry[], object>(menu.OnRecievedFriendsData));
    }

    /// <summary>
    /// Quitting leaves the lobby as well as ending any session.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnApplicationQuit()
    {
        NetworkConnector.Disconnect(true);
    }

    /// <summary>
    /// Opens the platform invite overlay only when not hosting; on a host this does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowInviteGUI()
    {
        if (!NetworkConnector.isHost)
        {
            NetworkLogger.Log("Show GUI By not Host", 2);
            PlatformManager.instance.platformLobby.ShowInviteUI();
        }
    }

    /// <summary>
    /// Inserts or overwrites the name for id, so repeated calls keep one entry holding the latest
    /// name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateDisplayName(PlatformUserId id, string name)
    {
        if (this.onlineDisplayNames.ContainsKey(id))
        {
            this.onlineDisplayNames[id] = name;
            return;
        }
        this.onlineDisplayNames.Add(id, name);
    }

    /// <summary>
    /// Removing an ID that is not present does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveDisplayName(PlatformUserId id)
    {
        if (this.onlineDisplayNames.ContainsKey(id))
        {
            this.onlineDisplayNames.Remove(id);
        }
    }

    /// <summary>
    /// Values for playerLobbyPreference, which nothing in this class reads.
    /// </summary>
    public enum LobbyType
    {
        Private,
        InviteOnly,
        OpenToFriends
    }
}
