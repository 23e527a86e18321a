// Stand-in for Voxeland5.ChunkPreBake: the bounds, centre and id of a pre-baked terrain chunk.
using UnityEngine;

namespace Voxeland5
{
    public struct ChunkPreBake
    {
        public int id;
        public Vector3Int min;
        public Vector3Int max;
        public Vector3Int centerPt;
    }
}
