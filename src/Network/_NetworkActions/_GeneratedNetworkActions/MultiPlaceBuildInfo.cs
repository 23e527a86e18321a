/*
 * Build info for placing several copies at once: it reports the MultiPlaceBuilder type and uses
 * quantity as the number to build.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class MultiPlaceBuildInfo : MultiBuildInfo {
    public int quantity;

    public override BuilderInfo.BuilderType builderType {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => BuilderInfo.BuilderType.MultiPlaceBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetQuantityToBuild() {
        return quantity;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkBuildInfo Clone() {
        // MemberwiseClone is shallow, so reference fields stay shared between the copy and the
        // original.
        return (MultiPlaceBuildInfo) MemberwiseClone();
    }
}
