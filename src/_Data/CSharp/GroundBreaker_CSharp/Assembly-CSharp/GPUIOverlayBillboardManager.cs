/*
 * Singleton-style component holding one GPU Instancer prefab, arrays of instance matrices and
 * per-instance variation vectors, and index bookkeeping fields. It defines no methods.
 */
using System;
using GPUInstancer;
using UnityEngine;
public class GPUIOverlayBillboardManager : MonoBehaviour
{
    public static GPUIOverlayBillboardManager instance;
    public GPUInstancerPrefab prefab;
    public int initialArraySize;
    public string variationPropsBufferName;
    public Vector4[] variationPropsVarBuffer;
    public Matrix4x4[] trsArray;
    public int currentArraySize;
    public static Matrix4x4 zeroMatrix;
    [NonSerialized]
    public bool needToUpdateBuffers;
    public int lastIndex;
    public int lastZeroedStartIndex;
    public int lastAffectedIndex;
}
