// Stand-in for Voxeland5.Voxeland: the voxel terrain component; the terrain engine is not rebuilt here, so it keeps what is set and rebuilding draws nothing.
using UnityEngine;

namespace Voxeland5
{
    public class Voxeland : MonoBehaviour
    {
        const int DefaultChunkSize = 30;
        const int ChunksPerAxis = 1024;

        public const float VOXEL_SIZE = 1f;

        public int chunkSize = DefaultChunkSize;
        public int chunkSizePow2 => chunkSize * chunkSize;
        public int sizeX;
        public int sizeY;
        public int sizeZ;
        public Matrix3<byte> mat;
        public Material material;
        public VoxelChunkInfo[] chunks = new VoxelChunkInfo[0];
        public static int meshLOD;
        public bool isRebuilding;
        public TypesSet typesSet = new TypesSet();

        bool m_FrameManagerPaused;
        public bool highTextureQuality;
        public int anisotropicFilteringLevel;

        public static int GetChunkIndexByPosition(Vector3Int position) => GetChunkIndexByPositionForInt(position);

        public static int GetChunkIndexByPositionForInt(Vector3Int position)
        {
            int cx = Mathf.FloorToInt((float)position.x / DefaultChunkSize);
            int cy = Mathf.FloorToInt((float)position.y / DefaultChunkSize);
            int cz = Mathf.FloorToInt((float)position.z / DefaultChunkSize);
            return cx + cz * ChunksPerAxis + cy * ChunksPerAxis * ChunksPerAxis;
        }

        public static Matrix3<byte> CreateDefaultFillMatrix(int size) => new Matrix3<byte>(size, size, size) { vertexBytes = new byte[size * size * size] };

        public void Rebuild(int minX, int minZ, int maxX, int maxZ) { }

        public void PartialRebuild() { }

        public void ClearAllChunkSectors() { }

        public void R_MarkDirtyForRebuild(BoundsInt bounds, VoxelandComponentTypes types) { }

        public void PauseFrameManager(bool paused) => m_FrameManagerPaused = paused;

        public void ChangeMaterialsTextureQuality(bool high) => highTextureQuality = high;

        public void ChangeMaterialsAnisotropicFiltering(int level) => anisotropicFilteringLevel = level;

        public sealed class TypesSet
        {
        }

        public sealed class VoxelProject
        {
            public Matrix3<byte> GetMatData() => default;
        }
    }
}
