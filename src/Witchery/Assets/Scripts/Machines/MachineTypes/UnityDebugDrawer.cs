/*
 * Shared static queue of debug-draw actions that callers add to and clear.
 */
using System;
using System.Collections.Generic;

public static class UnityDebugDrawer
{
    public static readonly List<Action> queuedCommands = new List<Action>();

    public static void ClearQueuedCommands()
    {
        queuedCommands.Clear();
    }
}
