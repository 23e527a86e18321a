/*
 * Serializable chunk index, where NullChunk uses -1 to mean no chunk.
 */
using System;

[Serializable]
public struct ChunkRef
{
    public int chunkIndex;

    public static readonly ChunkRef NullChunk = new ChunkRef { chunkIndex = -1 };
}
