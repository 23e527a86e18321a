using System.Runtime.CompilerServices;

public class LocalLobbyConnector : LobbyConnector
{
    public PlatformLobby lobby;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Awake()
    {
        isConfigured = true;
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
        NetworkConnector.StartLobby();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void JoinLobby(PlatformLobby lobbyParams)
    {
        NetworkConnector.JoinLobby(lobbyParams);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnShutdown()
    {
        NetworkConnector.Disconnect(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RequestFriendsList(FriendsMenu menu)
    {
        NetworkConnector.instance.RequestFriendsList(menu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool IsInLobby()
    {
        return lobby != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override PlatformLobby GetLobby()
    {
        return lobby;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LeaveLobby()
    {
        lobby = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RejoinPreviousLobby()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InviteFriend(PlatformUserId friend)
    {
        NetworkConnector.InvitePlayer(friend);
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
        lobby = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopEpicLobby()
    {
        lobby = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StopPlayFabLobbyAndServer()
    {
        lobby = null;
    }
}
