/*
 * Build info for placing a single machine: a grid placement, a machine definition and a variation
 * index, which SetPlacement also copies into the inherited position, rotation and size fields.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SimpleBuildInfo : NetworkBuildInfo {
    public GridInfo gridInfo;
    public IMachineDefinition machineDef;
    public int variationIndex = -1;

    /// <summary>
    /// Uses the definition's own builder type when it is a BuilderInfo; otherwise, a null
    /// definition included, it uses the default builder.
    /// </summary>
    public override BuilderInfo.BuilderType builderType {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => machineDef is BuilderInfo info ? info.builderType : BuilderInfo.BuilderType.MachineInstanceDefaultBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkBuildInfo Clone() {
        // MemberwiseClone is shallow, so the clone shares the same machine definition object.
        return (SimpleBuildInfo) MemberwiseClone();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPlacement(in GridInfo placement) {
        gridInfo = placement;
        worldPos = placement.worldGridPosition;
        rotation = VectorUtils.AngleTimesQuaternion(placement.rotationIndex);
        posGrid = VectorUtils.V3ToV3Int(placement.worldGridPosition);
        rotationAmount = placement.rotationIndex;
        xMin = placement.xMin;
        yMin = placement.yMin;
        zMin = placement.zMin;
        xSize = placement.size.x;
        ySize = placement.size.y;
        zSize = placement.size.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimpleDataClone(SimpleBuildInfo result) {
        result.gridInfo = gridInfo;
        result.machineDef = machineDef;
        result.variationIndex = variationIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T GetCopyAs<T>() where T : SimpleBuildInfo, new() {
        // DataClone copies the base fields and SimpleDataClone copies this class's three fields;
        // fields declared by T itself keep their defaults.
        T result = new T();
        DataClone(result);
        SimpleDataClone(result);
        return result;
    }
}
