/*
 * Component that stores a screenshake strength, interval and count. Triggering a cluster only
 * records these three values for other code to read; it does not shake anything itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Conveyor_Screenshake_Script : MonoBehaviour
{
    public static Dictionary<Color32, bool> BuildingInProgressList;
    public static Conveyor_Screenshake_Script screenshakeObj;

    public float shakeStrength;
    public float shakeInterval;
    public int shakeCount;

    public void TriggerExplosionCluster(float strength, float interval, int count)
    {
        shakeStrength = strength;
        shakeInterval = interval;
        shakeCount = count;
    }
}
