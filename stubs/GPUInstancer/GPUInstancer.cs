// Stand-in for GPU Instancer: no instanced drawing happens here; its prefab, prototype and manager are plain objects.
using UnityEngine;

namespace GPUInstancer
{
    public class GPUInstancerPrefab : MonoBehaviour { }
    public class GPUInstancerPrefabPrototype : ScriptableObject
    {
        public bool isShadowCaster;
        public bool isRaytracingAccelStruct;
    }
    public class GPUInstancerPrefabManager : MonoBehaviour { }
}
