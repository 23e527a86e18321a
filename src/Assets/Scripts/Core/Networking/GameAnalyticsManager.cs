/*
 * Logs a design event name with value times scale; the default scale of 1 keeps the value.
 */
using UnityEngine;

public static class GameAnalyticsManager
{
    public static void RecordDesignEvent(string eventName, float value, float scaleValue = 1f)
    {
        Debug.Log("Design event " + eventName + ": " + (value * scaleValue));
    }
}
