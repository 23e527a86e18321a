/*
 * Converts rotation angles to a quarter-turn index, and logs a warning when a buildable's size
 * changes.
 */
using UnityEngine;

public static class BlockInfo
{
    public static int RotAngleToRotEnum(int rotAngle)
    {
        // The double modulo keeps negative angles in 0..3. For -90: -1 % 4 gives -1, adding 4
        // gives 3, and 3 % 4 gives 3.
        return (Mathf.RoundToInt(rotAngle / 90f) % 4 + 4) % 4;
    }

    public static void ReportIllegalBuildableSwitch(string buildableName, Vector3Int oldSize, Vector3Int newSize)
    {
        if (oldSize != newSize)
        {
            Debug.LogWarning($"{buildableName}: illegal buildable switch from {oldSize} to {newSize}");
        }
    }
}
