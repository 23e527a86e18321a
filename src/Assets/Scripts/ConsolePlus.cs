/*
 * Forwards a format string and its arguments to Unity's Debug.LogFormat.
 */
using UnityEngine;

public static class ConsolePlus
{
    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }
}
