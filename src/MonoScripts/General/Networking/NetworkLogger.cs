/*
 * Sends network messages to the Unity console as warnings or normal logs, chosen by level, and
 * formats action messages before logging them.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NetworkLogger
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Log(string message, int level)
    {
        // Only level 0 becomes a warning; every other value, negatives included, goes to
        // Debug.Log.
        if (level == 0)
        {
            Debug.LogWarning(message);
            return;
        }
        Debug.Log(message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LogAction(object action, object owner, string message, int level)
    {
        // For example, action Sort, owner 7, message done and level 1 log "Sort (7): done" as a
        // normal message.
        Log(action + " (" + owner + "): " + message, level);
    }
}
