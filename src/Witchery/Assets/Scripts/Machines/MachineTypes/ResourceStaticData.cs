/*
 * ScriptableObject singleton that is created empty on the first access to _i. It holds the prefab
 * size and rotation settings for each structure.
 */
using System;
using UnityEngine;

public class ResourceStaticData : ScriptableObject
{
    public static ResourceStaticData _instance;

    /// <summary>
    /// ??= tests the C# reference, not Unity's overloaded null check, so an instance that was
    /// destroyed is not replaced.
    /// </summary>
    public static ResourceStaticData _i => _instance ??= CreateInstance<ResourceStaticData>();

    public StructurePrefabData[] structurePrefabData = Array.Empty<StructurePrefabData>();

    [Serializable]
    public class StructurePrefabData
    {
        public Vector3 mSize;
        /// <summary>
        /// Each entry starts with its own settings object rather than null.
        /// </summary>
        public RotationSettings rotationSettings = new RotationSettings();
    }

    [Serializable]
    public class RotationSettings
    {
        public bool conformOnHillWithAvg;
        public bool shouldRotate;
        public bool pitchSurfaceMatches;
        public bool rollSurfaceMatches;
        public float minPitchAngleTrigger;
        public float minRollAngleTrigger;
    }
}
