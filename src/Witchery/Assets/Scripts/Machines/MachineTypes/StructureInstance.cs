/*
 * Per-instance data for a structure piece: grid placement, power, common info and definition,
 * exposed through the machine instance interface. Beyond the accessors, it can turn its grid
 * rotation to match a quaternion's yaw, test whether any neighbouring cell holds a machine on a
 * given structure layer, and set up animation state for its streamed visuals.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[System.Serializable]
public struct StructureInstance : IMachineInstance<StructureInstance, StructureDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;

    public CommonMachineInfo commonInfo;
    public StructureDefinition _myDef;

    public StructureDefinition myDef
    {
        get => _myDef;
        set {
            _myDef = value;
        }
    }

    public FunctionContainerForMachineInstance<StructureInstance> funcStruct
    {
        get => _myDef.funcContainer;
    }

    public ref CommonMachineInfo GetCommonInfoRef(ref StructureInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    public ref GridInfo GetGridInfoRef(ref StructureInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    public ref PowerInfo GetPowerInfoRef(ref StructureInstance inst)
    {
        return ref inst.powerInfo;
    }

    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    public int numInventories
    {
        get
        {
            return 0;
        }
    }
    
    public float curEfficiency {
        get;
    }

    public void SetGameObjReference(GameObject obj)
    {
        // Unlike stairs, this passes the whole object on to the common info.
        commonInfo.SetGameObjReference(obj);
    }

    public void SimUpdate(float dt)
    {
        
    }

    public void CopyFrom(in StructureInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;

        commonInfo = src.commonInfo;
        
        _myDef = src._myDef;
    }

    /// <summary>
    /// Rounds the yaw to the nearest quarter turn and wraps it into 0..3: 269.6 degrees gives 3, 45
    /// gives 0.5, and Mathf.RoundToInt sends halves to the even value, so that becomes 0. The grid
    /// is stepped clockwise until its index equals the target, and its matrices are rebuilt
    /// afterwards.
    /// </summary>
    public void UpdateAndBindRotationInfoFromQuaternion(Quaternion rotation)
    {
        int newRotationIndex = (Mathf.RoundToInt(rotation.eulerAngles.y / 90f) % 4 + 4) % 4;
        while (gridInfo.rotationIndex != newRotationIndex)
        {
            gridInfo.RotateCoordinatesDiscreteCW();
        }
        gridInfo.InitMatricesFromCurrentCoords();
    }

    /// <summary>
    /// Directions with a positive component sum are tested from gridMax and the rest from gridMin,
    /// so both sides of a multi-cell box are covered. Example: min (0,0,0) and max (2,1,3) test
    /// (3,1,3) for +x and (-1,0,0) for -x. The result is true at the first neighbour sharing a
    /// layer bit.
    /// </summary>
    public bool CanSnapToSnapPoints(BuilderInfo.SnapObjectType layer)
    {
        foreach (var dir in WorldGrid.gridDirections)
        {
            var neighbor = WorldGrid.inst.GetMachineInstanceRefAt(dir.x + dir.y + dir.z > 0 ? gridInfo.gridMax + dir : gridInfo.gridMin + dir);
            if (neighbor.IsValid() && (GridHelpers.GetStructureGridLayer(neighbor.typeIndex) & layer) != 0)
            {
                return true;
            }
        }
        return false;
    }

    public void FindAndSetAnim(ref StreamedMachineData<StructureInstance, StructureDefinition> visData)
    {
        MachineVisuals<StructureInstance, StructureDefinition>.InitAnimStateForMachine(ref visData.animState, ref visData.myInstRef);
    }

    void IMachineInstance<StructureInstance>.CopyFrom(in StructureInstance src)
    {
        CopyFrom(in src);
    }
}
