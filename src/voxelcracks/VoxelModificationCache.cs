/*
 * A pooled batch of coordinates with their modification data, held in arrays of 1000 slots;
 * Release resets only the count, so old entries stay in the arrays, and pushes the cache back onto
 * its owner's free stack.
 */
using System.Runtime.CompilerServices;

public class VoxelModificationCache
{
    public int[] cacheCoords = new int[1000];
    public int numCacheCoords;
    public ModifiedCoordData[] coordData = new ModifiedCoordData[1000];
    public VoxelManager owner;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Release()
    {
        numCacheCoords = 0;
        owner.freeModificationCaches.Push(this);
    }
}
