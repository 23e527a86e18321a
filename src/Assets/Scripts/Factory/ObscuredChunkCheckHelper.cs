/*
 * Identifies a chunk for obscuring checks together with a removal time. Equality and hash use only
 * chunkIndex, so a hash set keeps one entry per chunk whatever its time.
 */
using System;

public struct ObscuredChunkCheckHelper : IEquatable<ObscuredChunkCheckHelper>
{
    public int chunkIndex;
    public float timeToRemove;

    public ObscuredChunkCheckHelper(int chunkIndex)
    {
        this.chunkIndex = chunkIndex;
        // A new helper always starts with removal time 0.
        timeToRemove = 0f;
    }

    public bool Equals(ObscuredChunkCheckHelper other)
    {
        return chunkIndex == other.chunkIndex;
    }

    public override bool Equals(object obj)
    {
        return obj is ObscuredChunkCheckHelper other && Equals(other);
    }

    public override int GetHashCode()
    {
        return chunkIndex;
    }
}
