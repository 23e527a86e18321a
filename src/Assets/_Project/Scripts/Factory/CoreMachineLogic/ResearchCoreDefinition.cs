/*
 * Defines a research core machine type: its core type, how many cores each unit provides, and the
 * spacing used when a line of units is built. Each new instance gets those values and its own
 * freshly initialized inventories.
 */
using UnityEngine;

public class ResearchCoreDefinition : MachineDefinition<ResearchCoreInstance, ResearchCoreDefinition>
{
    /// <summary>
    /// The first six values, Red to Ultraviolet, are the span ResearchCoreMachineList sizes its
    /// type counts over.
    /// </summary>
    public enum CoreType
    {
        Red,
        Blue,
        Green,
        Magenta,
        Lemon,
        Ultraviolet,
        Mining,
        Smelting,
        Assembling,
        PowerOutput,
        Threshing,
        Data,
        Tunable,
    }
    public CoreType coreType;
    public int numProvided;
    public int activationSurge;
    public bool consumeSpecificCore;
    /// <summary>
    /// World distance between units in a built line; ResearchCoreBuilder.Build divides the line
    /// length by it.
    /// </summary>
    public float spacingBetweenInstances = 1f;

    public const int standardCoreVolume = 8;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ResearchCoreDefinition GetItemInfo(int resId)
    {
        // Returns null when the id resolves to a different kind of resource, because as yields
        // null instead of throwing.
        return SaveState.GetResInfoFromId(resId) as ResearchCoreDefinition;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int GetCoreSubTreeBias(int resId)
    {
        ResearchCoreDefinition info = GetItemInfo(resId);
        // -1 marks a resource that is not a research core; otherwise the result is the core type's
        // enum index.
        return info != null ? (int)info.coreType : -1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.ResearchCore;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override MachineInstanceList<ResearchCoreInstance, ResearchCoreDefinition> GenerateMachineList()
    {
        return new ResearchCoreMachineList();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void InitInstance(ref ResearchCoreInstance newInstance)
    {
        newInstance.maxNumProvided = numProvided;
        newInstance.coreType = coreType;
        newInstance._myDef = this;
        // Each instance gets a new array sized by the definition, then each slot is initialized.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
            newInstance.commonInfo.inventories[i].InitData();
    }
}
