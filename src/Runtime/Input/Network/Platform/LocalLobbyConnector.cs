/*
 * Lobby connector for local play that keeps no lobby of its own. Whether the player is in a lobby,
 * and which one, is read from PlatformManager.instance.platformLobby.CurrentLobby. LeaveLobby
 * clears that field, and each of the three platform-specific stop methods routes through it, so
 * any of them ends a local session the same way. Lifecycle hooks, lobby creation and joining,
 * invites, friend lists, lobby type and IP changes are empty overrides here.
 */
using System.Runtime.CompilerServices;

public class LocalLobbyConnector : LobbyConnector
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StartLobby()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void JoinLobby(PlatformLobby lobbyParams)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnShutdown()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RequestFriendsList(FriendsMenu menu)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool IsInLobby()
    {
        // Requires PlatformManager.instance and its platformLobby to exist; only the null test on
        // CurrentLobby decides the result.
        return PlatformManager.instance.platformLobby.CurrentLobby != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override PlatformLobby GetLobby()
    {
        return PlatformManager.instance.platformLobby.CurrentLobby;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LeaveLobby()
    {
        // After this, IsInLobby returns false and GetLobby returns null until something assigns
        // CurrentLobby again.
        PlatformManager.instance.platformLobby.CurrentLobby = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RejoinPreviousLobby()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InviteFriend(PlatformUserId friend)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void DisplaySystemInviteScreen()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateLobbyType()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ChangeIP(string ipAddress)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopSteamLobby()
    {
        LeaveLobby();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopEpicLobby()
    {
        LeaveLobby();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopPlayFabLobbyAndServer()
    {
        LeaveLobby();
    }
}
