using Rewired;
using UnityEngine;

/// <summary>
/// Abstracts away the platform-specific (ie. Steam) callbacks so that the game
/// doesn't need to know what's going on (our networking systems already provide
/// a platform-agnostic API).
/// </summary>
public interface PlatformMgr
{
    bool InitWouldBlock();

    void FinishInit();

    /// <summary>
    /// Each platform supplies its own LobbyConnector subclass.
    /// </summary>
    LobbyConnector CreateLobbyConnector();

    /// <summary>
    /// This is a plain interface method, not a Unity message, because PlatformMgr is not a
    /// MonoBehaviour; callers must invoke it explicitly.
    /// </summary>
    void Update();

    bool IsClientValid();

    PlatformUserId LocalPlayerId();

    string ClientIdToString();

    PlatformUserId ClientIdFromString(string s);

    bool SendFile(string saveString, PlatformUserId target);

    void OpenWebOverlay(string url);

    void SetAchievement(string id);
    /// <summary>
    /// amount and target report partial progress, for example 3 of 10.
    /// </summary>
    void SetPartialAchievement(string id, int amount, int target);

    /// <summary>
    /// Returns true if the platform manager has granted permission to use
    /// multiplayer (ie. the representative Steam user has enabled it)
    /// </summary>
    /// <returns></returns>
    bool HasMultiplayerPermission();

    /// <summary>
    /// If the user doesn granted multiplayer permission, display a dialog so they can
    /// grant it (this is necessary on Steam; it has no effect on other platforms)
    /// </summary>
    void AskForMultiplayerPermission();
}
