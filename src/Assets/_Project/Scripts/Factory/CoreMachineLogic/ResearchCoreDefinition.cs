using UnityEngine;

public class ResearchCoreDefinition : MachineDefinition<ResearchCoreInstance, ResearchCoreDefinition>
{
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
    }
    public CoreType coreType;
    public int numProvided;
    public int activationSurge;
    public bool consumeSpecificCore;
    public float spacingBetweenInstances = 1f;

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
    }
}
