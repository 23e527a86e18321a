/*
 * Gives lazy access to the pause menu panel. TriggerPausedState keeps the global flag, the player
 * flag and the panel's open state in sync.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PauseMenuController : BasePanelController
{
    public static PauseMenuController _instance;

    public static PauseMenuController instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PauseMenuController").AddComponent<PauseMenuController>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TriggerPausedState(bool paused)
    {
        FlowManager.showingPauseMenu = paused;
        // The player flag is set only when a player exists; the menu flag and panel update
        // regardless.
        if (Player.instance != null)
        {
            Player.instance.isPaused = paused;
        }
        if (paused)
        {
            OpenPanel();
        }
        else
        {
            ClosePanel();
        }
    }
}
