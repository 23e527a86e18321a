using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using System;

[ExecuteAlways]
public class PreBuiltMachine : MonoBehaviour
{
    public BuilderInfo machineType;
    public List<InventoryStartingData> initialInventories;
    [Tooltip("Instead of building on level start, wait to trigger building when activating an associated prescripted sequence.")]
    public bool usedForPreScriptedSequence;

    public enum SpecialBuildType { None, UpDiagonalBelt, DownDiagonalBelt }
    public SpecialBuildType specialBuildType;

    public Vector3Int pos;
    public int rotation;
    [ShowIf("HasVariations")]
    public int variationIndex;

    public ResourceInfo filterOrRecipeType;

    public ProtectionStatus protectionStatus;

    [ReadOnly]
    [SerializeField]
    public MachineBasedLogisticsObject tempVisuals;

    [ReadOnly]
    [SerializeField]
    public int prevVariationIndex;

    public ResourceGatePlacement gateComponent;

    public ProdTerminalConfig prodTerminalConfig;

    [NonSerialized]
    public double changeTimer;

    public bool HasVariations
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return default;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildMe(bool justUpdateProtectionStatus)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {

    }
}
