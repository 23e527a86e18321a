/*
 * Builds a configured machine at a fixed grid position and rotation when the level starts, unless
 * it is kept for a scripted sequence. BuildMe force-builds the machine from its definition, then
 * sets its protection status, fills its inventories from the starting data and, for a production
 * terminal, applies the terminal config and gate setup. Called with true, it only sets the
 * protection status on the machine already at pos. Because the class is marked ExecuteAlways,
 * Unity also calls Start in edit mode.
 */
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
            // A machine with zero or one variation counts as having none, so variationIndex is not
            // used.
            return machineType != null && machineType.numVariations > 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Flagged objects are left for the scripted sequence to build by calling BuildMe itself.
        if (!usedForPreScriptedSequence)
        {
            BuildMe(false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BuildMe(bool justUpdateProtectionStatus)
    {
        GenericMachineInstanceRef machineRef;
        if (justUpdateProtectionStatus)
        {
            // Only looks up the existing machine at pos; nothing is built on this path.
            machineRef = WorldGrid.inst.GetMachineInstanceRefAt(pos);
        }
        else
        {
            // Only a BuilderInfo that also implements IMachineDefinition can be built.
            if (!(machineType is IMachineDefinition machineDef))
            {
                return;
            }
            // Builds without normal checks and ignores voxels; -1 is passed as the variation index
            // when the type has no variations.
            machineRef = machineDef.BuildGenericHelper(rotation, pos, machineDef.MACHINE_ID, forceBuild: true, ignoreVoxels: true, variationIndex: HasVariations ? variationIndex : -1);
        }

        if (!machineRef.IsValid())
        {
            return;
        }

        machineRef.GetCommonInfo().protectionStatus = protectionStatus;
        // The protection-only path stops here, so inventories and terminal config are applied only
        // once, at build time.
        if (justUpdateProtectionStatus)
        {
            return;
        }

        ref Inventory[] inventories = ref machineRef.GetCommonInfo().inventories;
        // Inventories are paired by index up to the shorter list, and a null list on either side
        // skips filling entirely.
        for (int i = 0; initialInventories != null && inventories != null && i < initialInventories.Count && i < inventories.Length; i++)
        {
            List<SerializedResourceStack> stacks = initialInventories[i].startingResources;
            for (int j = 0; stacks != null && j < stacks.Count; j++)
            {
                // Stacks with no resource info or a non-positive count are skipped.
                if (stacks[j]._info != null && stacks[j]._count > 0)
                {
                    inventories[i].AddResources(stacks[j]._info.uniqueId, out _, stacks[j]._count);
                }
            }
        }

        // Config is applied only when given and the built machine is a production terminal; the
        // gate setup additionally needs a gate component.
        if (prodTerminalConfig != null && machineRef.typeIndex == MachineTypeEnum.ProductionTerminal)
        {
            MachineInstanceRef<ProductionTerminalInstance> terminalRef = new MachineInstanceRef<ProductionTerminalInstance>(in machineRef);
            ref ProductionTerminalInstance terminal = ref terminalRef.Get();
            terminal.SetConfig(prodTerminalConfig);
            terminal.MarkAsPrimary();
            if (gateComponent != null)
            {
                gateComponent.SetupProductionTerminal(in terminalRef);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmosSelected()
    {

    }
}
