/*
 * Carries baked light, renderable, destructible and frobbable data plus spawn collections for a
 * prop. It flags GPU instancing when a prototype is set, then removes itself on its first Start.
 * It can also relabel its spawn collections from their first prefab.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using GPUInstancer;

using PropStreaming;

public class StreamableFrill : MonoBehaviour
{
    public StreamableLight.LightData[] lightData;

    public bool isGPUInstanced;
    public GPUInstancerPrefabPrototype prototype;
    public GPUInstancerPrefab gpuiPrefab;

    public StreamableRenderable.RenderableData[] renderableData;

    public DestructibleData destructibleData;
    
    public FrobbableData frobData;

    public ushort uniqueID;

    public SpawnDataCollection[] spawnDataCollections;

    public string registeredID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (prototype != null)
        {
            isGPUInstanced = true;
        }

        Destroy(GetComponent<StreamableFrill>());
    }

    /// <summary>
    /// Every collection needs at least one entry, since data[0] is read. The name comes from the
    /// first prefab's MeshFilter mesh, else its MeshCollider mesh, else the prefab's own name.
    /// Example: collections with 2, 5 and 1 entries log 3 collections and 8 prefabs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSpawnDataCollection()
    {
        var meshCount = 0;

        for (var i = 0; i < spawnDataCollections.Length; i++)
        {
            var dataCollection = spawnDataCollections[i];
            
            meshCount += dataCollection.data.Count;
            var prefab = dataCollection.data[0].prefab;

            dataCollection.displayName = prefab.name;
            
            if (dataCollection.data[0].prefab.TryGetComponent<MeshFilter>(out var meshFilter))
            {
                dataCollection.displayName = meshFilter.sharedMesh.name;
                continue;
            }

            if (prefab.TryGetComponent<MeshCollider>(out var meshCollider))
            {
                dataCollection.displayName = meshCollider.sharedMesh.name;
            }
        }

        Debug.Log($"Processed {spawnDataCollections.Length} SpawnDataCollections containing {meshCount} Prefabs.");
    }
}
