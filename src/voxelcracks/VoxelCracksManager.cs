/*
 * Draws a crack overlay for damaged voxels through GPU Instancer and fades its intensity by camera
 * distance. Each crack has one index shared by _voxelCoordinates, _voxelCrackMatrices,
 * _voxelCrackIntensities and the prefab manager's instance data, and _coordToCracks maps a voxel
 * coordinate to that index. SetCracks appends or updates entries; RemoveCracks removes them by
 * swapping the last entry into the gap so all of them stay aligned. Start replaces the prefab
 * manager and registers the prototype and its float buffer property before any crack is added.
 * Update pushes matrices and intensities to the GPU each frame.
 */
using GPUInstancer;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using System.Runtime.CompilerServices;

public class VoxelCracksManager : MonoBehaviour
{
    [SerializeField] public GameObject voxelCrackPrefab;

    public GPUInstancerPrefabManager _prefabManager = null;
    public GPUInstancerPrefabPrototype _prefabPrototype = null;
    /// <summary>
    /// Initial length of the managed matrix and intensity arrays allocated in Awake.
    /// </summary>
    public const int InitialVoxelCount  = 10000;
    public Matrix4x4[]                              _matrices;
    public float[]                                  _intensities;
    public PrefabVariationData<float>               _intensityPrefabVariationData;
    public NativeParallelHashMap<Vector3Int, int>   _coordToCracks;
    public NativeList<Vector3Int>                   _voxelCoordinates;
    public NativeList<float4x4>                     _voxelCrackMatrices;
    public NativeList<float>                        _voxelCrackIntensities;
    /// <summary>
    /// Uniform scale of a crack at value 1; SetCracks multiplies it by the crack value.
    /// </summary>
    public const float VoxelCrackScale = 1.7f;

    [MethodImpl(MethodImplOptions.NoInlining)] public void Awake()
    {
        GPUInstancerUtility.AddInstancedPrefabPropertyBufferSupport(voxelCrackPrefab);
        _matrices = new Matrix4x4[InitialVoxelCount];
        _intensities = new float[InitialVoxelCount];
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void OnDestroy()
    {
        // The native containers are disposed only if they were created.
        _prefabManager?.Dispose();

        if (_coordToCracks.IsCreated)
        {
            _coordToCracks.Dispose();
        }
        if (_voxelCoordinates.IsCreated)
        {
            _voxelCoordinates.Dispose();
        }
        if (_voxelCrackMatrices.IsCreated)
        {
            _voxelCrackMatrices.Dispose();
        }
        if (_voxelCrackIntensities.IsCreated)
        {
            _voxelCrackIntensities.Dispose();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]  public bool HasActiveObjs()
    {
        return _prefabManager != null && _prefabManager.prefabInstanceDataList.Count > 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void Start()
    {
        // Any prefab manager already on the object is destroyed immediately, so the one added next
        // is the only one registering this prototype.
        DestroyImmediate(GetComponent<GPUInstancerPrefabManager>());
        _prefabManager = gameObject.AddComponent<GPUInstancerPrefabManager>();

        _prefabPrototype = new GPUInstancerPrefabPrototype(voxelCrackPrefab);
        // The buffer property named _BehaviourBuffer is registered right after the prototype.
        // Runtime data is initialised last, so buffers exist before the first crack is added.
        _prefabManager.RegisterPrefabInstanceList(_prefabPrototype);

        // register property
        _intensityPrefabVariationData = _prefabManager.RegisterPrefabBufferPropertyFloat(_prefabPrototype, "_BehaviourBuffer", (x) => x, UnityEngine.Rendering.ShaderPropertyType.Vector);

        // call this if the prototype is assigned in the scene and will be instantiated after registration 
        _prefabManager.InitializeRuntimeDataAndBuffers();
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void Update()
    {
        // Nothing is updated or redrawn while the coordinate list is missing or empty.
        if (!_voxelCoordinates.IsCreated || _voxelCoordinates.Length == 0)
        {
            return;
        }

        Vector3 camCoordFloored = PlayerRaycast.cameraTransform.position;
        float width = 3.0f;
        float width2 = width * width;
        // Cracks within 3 units of the camera (squared distance under 9) are set to full
        // intensity. Others lose Time.deltaTime per frame while above 0, so a value of 0.01 with a
        // 0.016 s frame ends at -0.006 and then stays there.
        foreach (int i in _coordToCracks.GetValueArray(Allocator.Temp))
        {
            if ((_voxelCoordinates[i] - camCoordFloored).sqrMagnitude < width2)
            {
                _voxelCrackIntensities[i] = 1.0f;
            }
            else if (_voxelCrackIntensities[i] > 0.0f)
            {
                _voxelCrackIntensities[i] -= Time.deltaTime;
            }
        }

        // Transforms are redrawn first, then the intensity list is uploaded to the registered
        // property buffer.
        _prefabManager.UpdateBuffersAndRedraw(_prefabManager.bounds);
        _intensityPrefabVariationData.UpdateGraphicsBuffer(_voxelCrackIntensities.AsArray());
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetCracks(Vector3Int coords, int integrity, VoxelMaterial voxType)
    {
        // Only Destructible materials get cracks. The value is the remaining integrity as a
        // fraction of crackHealth: 30 of 100 gives 0.3 and a scale of 1.7 * 0.3 = 0.51.
        if (LevelGenerator.Instance.workspace.voxelManager.GetSimType(voxType) != VoxelSimType.Destructible)
        {
            return;
        }
        SetCracks(coords, (float)integrity / voxType.crackHealth);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetCracks(Vector3Int coords, float value)
    {
        if (_coordToCracks.TryGetValue(coords, out int index))
        {
            // An existing crack is rescaled in place and flagged so GPU Instancer uploads its new
            // transform. The translation is the voxel's centre, coords + 0.5 on each axis.
            _voxelCrackMatrices[index] = new float4x4
            (
                new float4(VoxelCrackScale * value, 0, 0, 0),
                new float4(0, VoxelCrackScale * value, 0, 0),
                new float4(0, 0, VoxelCrackScale * value, 0),
                new float4(coords + Vector3.one * 0.5f, 1)
            );
            _prefabManager.instanceDataList[index].matrix = _voxelCrackMatrices[index];
            _prefabManager.instanceDataList[index].hasTransformUpdated = true;
        }
        else
        {
            // A new crack takes the next instance index, which must equal the length of the native
            // lists so that one index addresses every list.
            index = _prefabManager.instanceDataList.Count;
            _coordToCracks.Add(coords, index);
            _voxelCoordinates.Add(coords);
            _voxelCrackMatrices.Add
            (
                new float4x4
                (
                    new float4(VoxelCrackScale * value, 0, 0, 0),
                    new float4(0, VoxelCrackScale * value, 0, 0),
                    new float4(0, 0, VoxelCrackScale * value, 0),
                    new float4(coords + Vector3.one * 0.5f, 1)
                )
            );
            _voxelCrackIntensities.Add(0.0f);

            // Instance data comes from the shared VOXELCRACK pool, and the matrix is decomposed
            // into translation, rotation and scale for GPU Instancer. No update flag is set
            // because the instance is created with that transform.
            GPUInstancerPrefabManager.PrefabInstanceData pid = PrefabPoolBone.Instance.pool.GetGpuFriendlyPool(PrefabPoolType.VOXELCRACK, voxelCrackPrefab);
            (Vector3 translation, Quaternion rotation, Vector3 scale) = Utility.FromMatrix(_voxelCrackMatrices[index]);
            GPUInstancerUtility.AddNewPrefabInstanceToList(_prefabManager.prefabInstanceDataList, ref _prefabManager.runtimeData, _prefabPrototype, index, translation, rotation, scale, (x) => x, pid);
            _prefabManager.instanceDataList[index].hasTransformUpdated = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void RemoveCracks(Vector3Int coords)
    {
        if (_coordToCracks.TryGetValue(coords, out int index))
        {
            // This is a swap-back removal: the last crack moves into the removed index. With 5
            // cracks, removing index 1 makes the crack from index 4 map to 1. Its map entry is
            // rewritten first, then each native list is compacted the same way.
            int removeIndex  = index;
            int backIndex    = _voxelCoordinates.Length - 1;

            Vector3Int removeCoords = _voxelCoordinates[removeIndex];
            Vector3Int backCoords   = _voxelCoordinates[backIndex];
            _coordToCracks.Remove(removeCoords);

            if (removeIndex != backIndex)
            {
                _coordToCracks.Remove(backCoords);
                _coordToCracks.Add(backCoords, removeIndex);
            }

            _voxelCoordinates.RemoveAtSwapBack(removeIndex);

            _voxelCrackMatrices.RemoveAtSwapBack(removeIndex);
            // The moved crack's matrix is copied into the instance data at its new index and
            // flagged for upload.
            if (removeIndex != backIndex)
            {
                _prefabManager.instanceDataList[removeIndex].matrix = _voxelCrackMatrices[removeIndex];
                _prefabManager.instanceDataList[removeIndex].hasTransformUpdated = true;
            }

            _voxelCrackIntensities.RemoveAtSwapBack(removeIndex);

            (GPUInstancerPrefabManager.PrefabInstanceData lastPid, GPUInstancerPrefabManager.PrefabInstanceData pid) = GPUInstancerUtility.RemovePrefabInstanceFromListAfterIndex
            (
                _prefabManager.prefabInstanceDataList, 
                ref _prefabManager.runtimeData, 
                _prefabPrototype, 
                index,
                (x) => x
            );

            // Both instance data records returned by the removal helper are handed back to the
            // crack pool.
            PrefabPoolBone.Instance.pool.ReturnAndReleaseGpuFriendlyPool(PrefabPoolType.VOXELCRACK, voxelCrackPrefab, pid);
            PrefabPoolBone.Instance.pool.ReturnAndReleaseGpuFriendlyPool(PrefabPoolType.VOXELCRACK, voxelCrackPrefab, lastPid);
        }
    }
}
