/*
 * Lazily created manager that finds or adds a Voxeland terrain on Awake. It then builds the
 * save/fill helper and the chunk streamer around that terrain. It also holds the biome list read
 * by integrity lookups.
 */
using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

public class VoxelandManager : MonoBehaviour
{
    public static VoxelandManager _instance;

    public static VoxelandManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelandManager").AddComponent<VoxelandManager>();
            }
            return _instance;
        }
    }

    public Voxeland voxeland;
    public LocalMiscManager localMiscManager;
    public ChunkStreaming chunkStreaming;
    public List<BiomeDefinition> biomes = new List<BiomeDefinition>();

    public ChunkPreBake[] matSamples2dList
    {
        get
        {
            // A new array is built on every read. Each entry copies a chunk's min and center and
            // sets max to min plus chunkSize - 1 on each axis; for example, min (32,0,64) with
            // chunkSize 32 gives max (63,31,95).
            var preBakes = new ChunkPreBake[voxeland.chunks.Length];
            for (int i = 0; i < preBakes.Length; i++)
            {
                preBakes[i] = new ChunkPreBake
                {
                    id = i,
                    min = voxeland.chunks[i].Min,
                    max = voxeland.chunks[i].Min + Vector3Int.one * (voxeland.chunkSize - 1),
                    centerPt = voxeland.chunks[i].centerPt
                };
            }
            return preBakes;
        }
    }

    public void Awake()
    {
        // Children are searched before a component is added, so a terrain that is already set up
        // is reused.
        voxeland = GetComponentInChildren<Voxeland>();
        if (voxeland == null)
        {
            voxeland = gameObject.AddComponent<Voxeland>();
        }
        localMiscManager = new LocalMiscManager(voxeland);
        chunkStreaming = new ChunkStreaming(voxeland);
    }
}
