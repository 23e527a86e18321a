using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SimpleBuildInfo : NetworkBuildInfo {
    public GridInfo gridInfo;
    public IMachineDefinition machineDef;
    public int variationIndex = -1;

    public override BuilderInfo.BuilderType builderType {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => BuilderInfo.BuilderType.MachineInstanceDefaultBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkBuildInfo Clone() {
        return (SimpleBuildInfo) MemberwiseClone();
    }
}
