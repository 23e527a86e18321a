/*
 * Holds per-prefab GPU instancing data and collider bookkeeping for a partial manager class.
 * DataForGPUI wraps a matrix array with a live count and optional visibility and custom-data
 * arrays. Each of its setters marks it dirty, and ApplyChanges clears that flag and records the
 * count. TryLoadData builds an empty DataForGPUI for a non-null prefab, tied to the static
 * instance's main prefab manager. Three dictionaries track, by index or item id, the last tick
 * each collider item was seen, enabled flags and distance overrides.
 */
using System;
using System.Collections.Generic;
using GPUInstancer;
using UnityEngine;
[Serializable]
public partial class GPUI_Manager
{
    /// <summary>
    /// AllMaps is 1|4, and AllMeshes is 2|8|16, so it includes DrawPorts. All sets every defined
    /// bit. NoMaps (-6) and NoMeshes (-27) are the bitwise complements of AllMaps and AllMeshes, so
    /// they also set every higher bit.
    /// </summary>
    [Flags]
    public enum MachineGpuiUpdateType
    {
        None = 0,
        DynamicMaps = 1,
        DynamicMeshes = 2,
        StaticMaps = 4,
        StaticMeshes = 8,
        DrawPorts = 0x10,
        AllMaps = 5,
        AllMeshes = 0x1A,
        NoMaps = -6,
        NoMeshes = -27,
        All = 0x1F
    }

    public enum ClearBufferType
    {
        DynamicMachineMesh = 0,
        StaticMachineMesh = 1,
        DynamicMapMarker = 2,
        StaticMapMarker = 3,
        MultiMachine = 4,
        BuilderGrid = 5,
        ConveyorResource = 6,
        InserterPorts = 7,
        HvcPorts = 8,
        AxlePorts = 9
    }

    [Serializable]
    public class DataForGPUI
    {
        public int currentArraySize;
        public Matrix4x4[] _matrix4x4Array;
        public GPUInstancerPrefabPrototype prototype;
        public GPUInstancerPrefabManager gpuiPrefabManager;
        public int groupId;
        public ClearBufferType updateType;
        public bool isMapMarker;
        public bool needsWrite;
        public int lastCount;
        public int curCount;
        public bool hasVariationBuffer;
        public bool useVariationBufferOverride;
        public string variationPropsBufferName;
        public Vector4[] variationPropsVarBuffer;
        public static Matrix4x4 zeroMatrix;
        public int[] visibilityTypes = new int[0];
        public float[] customDataValues = new float[0];

        public struct TransformData
        {
            public Matrix4x4 matrix;
            public Vector3 position => matrix.GetPosition();
        }

        /// <summary>
        /// Returns the live count curCount, not the array length.
        /// </summary>
        public int GetTransformDataListCount()
        {
            return curCount;
        }

        /// <summary>
        /// The matrix is a struct, so the caller gets a copy. An index outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public TransformData GetTransformData(int index)
        {
            return new TransformData { matrix = _matrix4x4Array[index] };
        }

        /// <summary>
        /// Unlike the visibility and custom-data setters, this never grows the array, so the index
        /// must already fall within _matrix4x4Array.
        /// </summary>
        public void SetTransformDataMatrix(int index, Matrix4x4 matrix)
        {
            _matrix4x4Array[index] = matrix;
            needsWrite = true;
        }

        public void SetVisiblityTypeValue(int index, int value)
        {
            // Grows only up to curCount and keeps existing values, with new slots set to 0. For
            // example, with curCount 5 a length-0 array becomes length 5 and accepts indices 0–4,
            // while index 5 still throws.
            if (visibilityTypes.Length < curCount)
                Array.Resize(ref visibilityTypes, curCount);
            visibilityTypes[index] = value;
            needsWrite = true;
        }

        public void SetCustomDataValueFloat(int index, float value)
        {
            if (customDataValues.Length < curCount)
                Array.Resize(ref customDataValues, curCount);
            customDataValues[index] = value;
            needsWrite = true;
        }

        /// <summary>
        /// Only bookkeeping happens here. When forced or dirty, lastCount takes curCount and the
        /// dirty flag clears; otherwise nothing changes.
        /// </summary>
        public void ApplyChanges(bool forceWrite)
        {
            if (forceWrite || needsWrite)
            {
                lastCount = curCount;
                needsWrite = false;
            }
        }
    }

    /// <summary>
    /// A null prefab yields false and null data. Otherwise data gets an empty matrix array, the
    /// BuilderGrid update type, and instance's main prefab manager, or null when instance is unset.
    /// </summary>
    public static bool TryLoadData(GPUInstancerPrefab prefab, out DataForGPUI data)
    {
        data = null;
        if (prefab == null)
            return false;
        data = new DataForGPUI { _matrix4x4Array = new Matrix4x4[0], updateType = ClearBufferType.BuilderGrid, gpuiPrefabManager = instance?.mainPrefabManager };
        return true;
    }

    public static GPUI_Manager instance;
    public List<DataForGPUI> allMeshDatas;
    public DataForGPUI mapMarkerMeshes;
    public GPUInstancerPrefabManager mainPrefabManager;
    public GPUInstancerPrefabManager mapPrefabManager;
    public DataForGPUI[] convResGpuiList;
    public DataForGPUI convResMapMarker;
    [NonSerialized]
    public int[][][] groupLookup;
    [NonSerialized]
    public int[] plantLookup;
    [NonSerialized]
    public int MAP_LAYER;
    public int placeholderConvResGpuiId;
    public static readonly Matrix4x4 ZERO_MATRIX;
    public static readonly Matrix4x4 IDENTITY_MATRIX;

    public readonly Dictionary<ushort, int> colliderItemLastTick = new Dictionary<ushort, int>();
    public readonly Dictionary<int, bool> colliderEnabledByIndex = new Dictionary<int, bool>();
    public readonly Dictionary<int, float> colliderOverrideByIndex = new Dictionary<int, float>();

    /// <summary>
    /// Returns true the first time an item is marked in a given tick and false on repeats within
    /// that tick. For example, item 7 at tick 10 gives true then false, and at tick 11 gives true
    /// again.
    /// </summary>
    public bool TryMarkColliderItemForTick(int tick, ushort item)
    {
        if (colliderItemLastTick.TryGetValue(item, out int lastTick) && lastTick == tick)
        {
            return false;
        }
        colliderItemLastTick[item] = tick;
        return true;
    }

    public void EnableColliderAtIndex(int index, bool isEnabled)
    {
        colliderEnabledByIndex[index] = isEnabled;
    }

    /// <summary>
    /// Clearing an override removes the entry, so an absent key means no override. Removing a
    /// missing key does nothing.
    /// </summary>
    public void ChangeColliderOverride(int index, bool hasOverride, float overrideDistance)
    {
        if (hasOverride)
        {
            colliderOverrideByIndex[index] = overrideDistance;
        }
        else
        {
            colliderOverrideByIndex.Remove(index);
        }
    }
}
