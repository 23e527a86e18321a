/*
 * Static helpers for network actions: a null filter, a splitter that turns newline-separated text
 * into an action list, and a rolling one-minute record of action times.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NetworkActionManager
{
    public static readonly List<float> recentActionTimes = new List<float>();
    public const float RECENT_HISTORY_SECONDS = 60f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool FilterNetworkAction(NetworkAction action)
    {
        return action != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> DeserializeNetworkActionListWithMulti(string text)
    {
        List<string> actions = new List<string>();
        foreach (string line in text.Split('\n'))
        {
            // Trim also strips '\r', and empty lines are skipped, so "A\r\n\nB" yields ["A", "B"].
            string action = line.Trim();
            if (action.Length > 0)
            {
                actions.Add(action);
            }
        }
        return actions;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckRecentHistory()
    {
        // Removes times more than 60 seconds older than the unscaled clock, so a change to time
        // scale does not affect the window. Returns true when any times are left.
        recentActionTimes.RemoveAll(t => Time.unscaledTime - t > RECENT_HISTORY_SECONDS);
        return recentActionTimes.Count > 0;
    }
}
