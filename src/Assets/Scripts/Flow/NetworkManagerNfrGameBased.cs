/*
 * Tears down multiplayer, and picks between two callbacks based on build flags.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;

public static class NetworkManagerNfrGameBased
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void QuitMultiplayerGame()
    {
        // Teardown runs in the order connector, then client, then server, and each step runs only
        // if that side is active.
        if (NetworkConnector.isHost || NetworkConnector.isClient)
        {
            NetworkConnector.Disconnect(false);
        }

        if (NetworkClient.active)
        {
            NetworkClient.Disconnect();
        }

        if (NetworkServer.active)
        {
            NetworkServer.Shutdown();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PerformBuildBasedAction(BuildVersionSetting.BuildEnabledState state, Action disabledAction, Action enabledAction)
    {
        var setting = FlowManager.instance.versionSetting;
        // All bits of state must be set in enabledStates. With 0b0110, state 0b0010 is enabled and
        // 0b0011 is not. A null setting, or a state of 0, always chooses enabledAction.
        if (setting == null || (setting.enabledStates & state) == state)
        {
            enabledAction();
        }
        else
        {
            disabledAction();
        }
    }
}
