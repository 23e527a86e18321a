/*
 * Abstract component that defines the lobby operations each platform backend has to provide:
 * hosting, joining, leaving, inviting, friend lists and shutdown. It holds only inspector settings
 * (logging switches, which backends to use, ports) and no logic, so all behaviour lives in
 * subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

// This is the glue between the multiplayer session, the lobby, platform code, and UI
public abstract class LobbyConnector : MonoBehaviour
{
    public bool isConfigured;
    public bool logsEnabled;
    public bool logErrors;
    public bool autoStartServerBuild;
    public bool dontDestroyOnLoad;
    public bool useSteam;
    public bool useEpic;
    public bool useMasterServer;
    public int defaultBroadcastPort;
    public int networkPort;

    /// <summary>
    /// Unity's lifecycle messages are abstract, so each subclass must implement Awake, Start and
    /// Update itself.
    /// </summary>
    public abstract void Awake();
    public abstract void Start();
    public abstract void Update();
    public abstract void StartLobby();
    public abstract void JoinLobby(PlatformLobby lobbyParams);
    public abstract void OnShutdown();
    public abstract void RequestFriendsList(FriendsMenu menu);
    public abstract bool IsInLobby();
    public abstract PlatformLobby GetLobby();
    public abstract void LeaveLobby();
    public abstract void RejoinPreviousLobby();

    public abstract void InviteFriend(PlatformUserId friend);

    public abstract void DisplaySystemInviteScreen();
    public abstract void UpdateLobbyType();
    public abstract void ChangeIP(string ipAddress);
    public abstract void StopSteamLobby();
    public abstract void StopEpicLobby();
    public abstract void StopPlayFabLobbyAndServer();
}
