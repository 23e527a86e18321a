/*
 * Lazily created singleton component holding box triggers that each carry an integer z offset.
 * UpdateDynamicColliders sets each non-null collider's center z to its entry's offset, keeping x
 * and y; the array starts empty.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Boxophobic.TheVegetationEngine.QuadTreeTerrain
{
    public class QuadTreeBlockTriggers : MonoBehaviour
    {
        public static QuadTreeBlockTriggers _instance;

        public static QuadTreeBlockTriggers Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unity's null check also counts a destroyed instance as missing, so a new
                // GameObject is created then.
                if (_instance == null)
                {
                    _instance = new GameObject("QuadTreeBlockTriggers").AddComponent<QuadTreeBlockTriggers>();
                }
                return _instance;
            }
        }

        public class BlockTrigger
        {
            public BoxCollider collider;
            public int zOffset;
        }

        public BlockTrigger[] triggers = new BlockTrigger[0];

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDynamicColliders()
        {
            for (int t = 0; t < triggers.Length; ++t)
            {
                if (triggers[t].collider != null)
                {
                    Vector3 center = triggers[t].collider.center;
                    // The center is in the collider's local space; an offset of 3 puts it at z = 3
                    // whatever its previous z.
                    triggers[t].collider.center = new Vector3(center.x, center.y, triggers[t].zOffset);
                }
            }
        }
    }
}
