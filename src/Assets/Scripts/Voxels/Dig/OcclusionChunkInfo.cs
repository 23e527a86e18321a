/*
 * Per-chunk occlusion data: whether the chunk is filled and its opaque height.
 */
namespace Voxels.Occlusion
{
    public struct OcclusionChunkInfo
    {
        public bool isFilled;
        public ushort opaqueHeight;
    }
}
