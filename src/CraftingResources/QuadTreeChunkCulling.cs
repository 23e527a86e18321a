/*
 * Lazily created singleton component holding culled chunks, each with an integer z offset; the
 * chunk array starts empty.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Boxophobic.TheVegetationEngine.QuadTreeTerrain
{
    public class QuadTreeChunkCulling : MonoBehaviour
    {
        public static QuadTreeChunkCulling _instance;

        public static QuadTreeChunkCulling Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A destroyed instance also compares equal to null in Unity, so it is replaced
                // with a new GameObject.
                if (_instance == null)
                {
                    _instance = new GameObject("QuadTreeChunkCulling").AddComponent<QuadTreeChunkCulling>();
                }
                return _instance;
            }
        }

        public class CulledChunk
        {
            public int zOffset;
        }

        public CulledChunk[] chunks = new CulledChunk[0];
    }
}
