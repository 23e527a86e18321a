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
    public class GPUInstancerPrefabManager : MonoBehaviour
    {
        public bool useLOD;
        public bool cameraFade;
        public bool radialBufferData;

        public void UpdateAllRenderers() { }
    }
    public static class GPUInstancerAPI
    {
        public static void DestroyRadialBuffersWithPrefabManager(GPUInstancerPrefabManager manager)
        {
            manager.radialBufferData = false;
        }
    }
}
