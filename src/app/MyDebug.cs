/*
 * Forwards log messages to Unity's Debug.Log.
 */
using UnityEngine;

public static class MyDebug
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
