/*
 * Stores values by integer position, grouped into chunks keyed by an int index. Queries return Hit
 * records with chunk index, position and value. BulkUnregister accepts those hits and removes
 * their positions, so a query's result can be passed back to delete what it found. Because hits
 * are collected first, no dictionary changes while it is enumerated.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Buckets
{
    public class ChunkBuckets<T>
    {
        public struct Hit
        {
            public int chunkIndex;
            public Vector3Int position;
            public T value;
        }

        public readonly Dictionary<int, Dictionary<Vector3Int, T>> chunks = new Dictionary<int, Dictionary<Vector3Int, T>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Hit> GetHitsInAABB(Vector3 min, Vector3 max)
        {
            var hits = new List<Hit>();
            foreach (var chunk in chunks)
            {
                foreach (var entry in chunk.Value)
                {
                    var p = entry.Key;
                    // Inclusive on every face: with min (0,0,0) and max (1,1,1), position (1,1,1)
                    // is a hit. Every entry in every chunk is checked.
                    if (p.x >= min.x && p.y >= min.y && p.z >= min.z && p.x <= max.x && p.y <= max.y && p.z <= max.z)
                    {
                        hits.Add(new Hit { chunkIndex = chunk.Key, position = p, value = entry.Value });
                    }
                }
            }
            return hits;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Hit> GetHitsInChunkIndex(int chunkIndex)
        {
            var hits = new List<Hit>();
            // An unknown chunk index returns an empty list.
            if (chunks.TryGetValue(chunkIndex, out var chunk))
            {
                foreach (var entry in chunk)
                {
                    hits.Add(new Hit { chunkIndex = chunkIndex, position = entry.Key, value = entry.Value });
                }
            }
            return hits;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BulkUnregister(List<Hit> hits)
        {
            foreach (var hit in hits)
            {
                // Hits whose chunk is gone are skipped; chunks emptied here stay in the map.
                if (chunks.TryGetValue(hit.chunkIndex, out var chunk))
                {
                    chunk.Remove(hit.position);
                }
            }
        }
    }
}
