// Stand-in for Voxeland5.VoxelChunkInfo: where a chunk of the voxel terrain lies.
using UnityEngine;

namespace Voxeland5
{
    public struct VoxelChunkInfo
    {
        public Vector3Int Min;
        public Vector3Int centerPt;
        public bool hasMesh;

        public void UpdateUVs(Voxeland.TypesSet typesSet) { }
        public void R_DiscardUvs() { }
    }
}
