/*
 * Serializable settings tying a GPU Instancer prefab to a reference transform, a matrix slot, an
 * offset matrix and variation-buffer options. It holds data only.
 */
using System;
using GPUInstancer;
using UnityEngine;
[Serializable]
public class GpuiPrefabSettings
{
    public GPUInstancerPrefab prefab;
    public Transform refXfm;
    public int matrixIndex;
    public bool isMultiMachine;
    public Matrix4x4 offsetMatrix;
    public Vector4 variationInfo;
    public MatrixUpdateMode useOffsetMatrix;
    public bool hasVariationBuffer;
    public bool useVariationBufferOverride;
    public string variationPropsBufferName;
    public VariationIndex variationSetIndex;
}
