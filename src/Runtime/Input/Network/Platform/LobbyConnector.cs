using UnityEngine;
using UnityEngine.UI;

// This is the glue between the multiplayer session, the lobby, platform code, and UI
public interface LobbyConnector
{
    void Awake();
    void Start();
    void Update();
    void StartLobby();
    void JoinLobby(PlatformLobby lobbyParams);
    void OnShutdown();
    void RequestFriendsList(FriendsMenu menu);
    bool IsInLobby();
    PlatformLobby GetLobby();
    void LeaveLobby();
    void RejoinPreviousLobby();

    void InviteFriend(PlatformUserId friend);

    void DisplaySystemInviteScreen();
    void UpdateLobbyType();
}
