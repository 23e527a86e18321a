/*
 * Records that app startup has finished and logs a message.
 */
using UnityEngine;

public static class StartApp
{
    public static bool isInitialized;

    public static void FinishInit(object platform)
    {
        isInitialized = true;
        Debug.Log("[StartApp] init finished");
    }
}
