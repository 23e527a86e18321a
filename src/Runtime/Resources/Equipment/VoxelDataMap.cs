/*
 * Asset holding one color-to-color curve for each lighting style, realistic and neon.
 */
using UnityEngine;

public class VoxelDataMap : ScriptableObject
{
    public ColorToColorCurve voxelLightingEffectCurveRealistic;
    public ColorToColorCurve voxelLightingEffectCurveNeon;
}
