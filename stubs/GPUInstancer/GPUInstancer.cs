// Stand-in for GPU Instancer: no instanced drawing happens here; its prefab, prototype and manager are plain objects.
using System;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace GPUInstancer
{
    public class GPUInstancerPrefab : MonoBehaviour { }
    public class GPUInstancerPrefabPrototype : ScriptableObject
    {
        public bool isShadowCaster;
        public bool isRaytracingAccelStruct;
        public GameObject prefabObject;

        public GPUInstancerPrefabPrototype() { }

        public GPUInstancerPrefabPrototype(GameObject prefab)
        {
            prefabObject = prefab;
        }
    }
    public class GPUInstancerPrefabManager : MonoBehaviour
    {
        public bool useLOD;
        public bool cameraFade;
        public bool radialBufferData;
        public Bounds bounds;
        public List<PrefabInstanceData> prefabInstanceDataList = new List<PrefabInstanceData>();
        public GPUInstancerRuntimeData runtimeData = new GPUInstancerRuntimeData();
        public List<GPUInstancerPrefabPrototype> registeredPrototypes = new List<GPUInstancerPrefabPrototype>();

        public List<GPUInstancerInstanceData> instanceDataList => runtimeData.instanceDataList;

        public class PrefabInstanceData
        {
        }

        public void UpdateAllRenderers() { }

        public void RegisterPrefabInstanceList(GPUInstancerPrefabPrototype prototype)
        {
            registeredPrototypes.Add(prototype);
        }

        public PrefabVariationData<float> RegisterPrefabBufferPropertyFloat(GPUInstancerPrefabPrototype prototype, string bufferName, Func<float, float> converter, ShaderPropertyType propertyType)
        {
            return new PrefabVariationData<float>(bufferName);
        }

        public void InitializeRuntimeDataAndBuffers() { }

        public void UpdateBuffersAndRedraw(Bounds drawBounds)
        {
            bounds = drawBounds;
        }

        public void Dispose()
        {
            prefabInstanceDataList.Clear();
            runtimeData.instanceDataList.Clear();
        }
    }
    public class GPUInstancerRuntimeData
    {
        public List<GPUInstancerInstanceData> instanceDataList = new List<GPUInstancerInstanceData>();
    }
    public class GPUInstancerInstanceData
    {
        public Matrix4x4 matrix;
        public bool hasTransformUpdated;
    }
    public class PrefabVariationData<T>
    {
        public string bufferName;
        public T[] values = new T[0];

        public PrefabVariationData(string bufferName)
        {
            this.bufferName = bufferName;
        }

        public void UpdateGraphicsBuffer(NativeArray<T> data)
        {
            values = new T[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                values[i] = data[i];
            }
        }
    }
    public static class GPUInstancerUtility
    {
        public static void AddInstancedPrefabPropertyBufferSupport(GameObject prefab) { }

        public static void AddNewPrefabInstanceToList(List<GPUInstancerPrefabManager.PrefabInstanceData> prefabInstanceDataList, ref GPUInstancerRuntimeData runtimeData, GPUInstancerPrefabPrototype prototype, int index, Vector3 translation, Quaternion rotation, Vector3 scale, Func<int, int> indexConverter, GPUInstancerPrefabManager.PrefabInstanceData instanceData)
        {
            prefabInstanceDataList.Insert(indexConverter(index), instanceData);
            runtimeData.instanceDataList.Insert(indexConverter(index), new GPUInstancerInstanceData { matrix = Matrix4x4.TRS(translation, rotation, scale), hasTransformUpdated = true });
        }

        public static (GPUInstancerPrefabManager.PrefabInstanceData, GPUInstancerPrefabManager.PrefabInstanceData) RemovePrefabInstanceFromListAfterIndex(List<GPUInstancerPrefabManager.PrefabInstanceData> prefabInstanceDataList, ref GPUInstancerRuntimeData runtimeData, GPUInstancerPrefabPrototype prototype, int index, Func<int, int> indexConverter)
        {
            int removeIndex = indexConverter(index);
            int lastIndex = prefabInstanceDataList.Count - 1;
            GPUInstancerPrefabManager.PrefabInstanceData removed = prefabInstanceDataList[removeIndex];
            GPUInstancerPrefabManager.PrefabInstanceData last = prefabInstanceDataList[lastIndex];
            prefabInstanceDataList[removeIndex] = last;
            prefabInstanceDataList.RemoveAt(lastIndex);
            runtimeData.instanceDataList[removeIndex] = runtimeData.instanceDataList[lastIndex];
            runtimeData.instanceDataList.RemoveAt(lastIndex);
            return (last, removed);
        }
    }
    public static class GPUInstancerAPI
    {
        public static void DestroyRadialBuffersWithPrefabManager(GPUInstancerPrefabManager manager)
        {
            manager.radialBufferData = false;
        }
    }
}
