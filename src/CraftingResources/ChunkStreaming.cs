/*
 * Rebuilds one chunk-sized column of a Voxeland terrain per XYStep call, walking along x, then
 * moving to the next z row, and wrapping back to the start.
 */
using UnityEngine;
using Voxeland5;

public class ChunkStreaming
{
    public Voxeland voxeland;
    public int stepX;
    public int stepZ;

    public ChunkStreaming(Voxeland voxeland)
    {
        this.voxeland = voxeland;
    }

    public void XYStep()
    {
        int chunksX = Mathf.Max(1, Mathf.CeilToInt((float)voxeland.sizeX / voxeland.chunkSize));
        int chunksZ = Mathf.Max(1, Mathf.CeilToInt((float)voxeland.sizeZ / voxeland.chunkSize));
        voxeland.Rebuild(stepX * voxeland.chunkSize, stepZ * voxeland.chunkSize, (stepX + 1) * voxeland.chunkSize - 1, (stepZ + 1) * voxeland.chunkSize - 1);
        // For example, sizeX 100 with chunkSize 32 gives 4 columns; stepX 3 rebuilds x 96..127,
        // then stepX wraps to 0 and stepZ advances.
        if (++stepX >= chunksX)
        {
            stepX = 0;
            stepZ = (stepZ + 1) % chunksZ;
        }
    }
}
