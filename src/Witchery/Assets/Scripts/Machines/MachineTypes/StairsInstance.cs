using System;
using Mirror;
using UnityEngine;

[System.Serializable]
public partial struct StairsInstance : IMachineInstance<StairsInstance, StairsDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;

    public CommonMachineInfo commonInfo;
    public StairsDefinition _myDef;

    public byte snapPtState;

    public StairsDefinition myDef
    {
        get => _myDef;
        set {
            _myDef = value;
        }
    }

    public FunctionContainerForMachineInstance<StairsInstance> funcStruct
    {
        get => _myDef.funcContainer;
    }

    public ref CommonMachineInfo GetCommonInfoRef(ref StairsInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    public ref GridInfo GetGridInfoRef(ref StairsInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    public ref PowerInfo GetPowerInfoRef(ref StairsInstance inst)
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
        commonInfo.myTransform = obj.transform;
    }

    public void CopyFrom(in StairsInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;

        commonInfo = src.commonInfo;
        
        _myDef = src._myDef;
        
        RefreshSnapPoints();
    }

    public void RefreshSnapPoints()
    {
        CreateOrUpdateSnapPoints(_myDef.snapData, ref snapPtState);
    }

    public void CreateOrUpdateSnapPoints(System.Collections.Generic.List<SnapPointData> snapData, ref byte state)
    {
        state = 0;
        if (snapData == null)
            return;
        for (int i = 0; i < snapData.Count && i < 8; ++i)
        {
            var machineRef = WorldGrid.inst.GetMachineInstanceRefAt(gridInfo.gridMin + snapData[i].worldOffset);
            if (machineRef.IsValid() && machineRef.typeIndex is MachineTypeEnum.Stairs or MachineTypeEnum.Floor)
            {
                state |= (byte)(1 << i);
            }
        }
    }

    public void RefreshSnapPointsForDiagonalNeighboringStairs()
    {
        var neigDir = gridInfo.gridMin + new Vector3Int(1, 0, 1);
        var grid = WorldGrid.inst;
        if (grid.GetAtPosition(neigDir, MachineTypeEnum.Stairs, out var curIndex))
        {
            var definition = MachineManager.instance.GetMachineList<StairsInstance, StairsDefinition>(MachineTypeEnum.Stairs);
            ref var instance = ref definition.myInstances[curIndex];
            instance.RefreshSnapPoints();
        }
            
        neigDir = gridInfo.gridMin + new Vector3Int(-1, 0, 1);
        if (grid.GetAtPosition(neigDir, MachineTypeEnum.Stairs, out curIndex))
        {
            var definition = MachineManager.instance.GetMachineList<StairsInstance, StairsDefinition>(MachineTypeEnum.Stairs);
            ref var instance = ref definition.myInstances[curIndex];
            instance.RefreshSnapPoints();
        }
            
        neigDir = gridInfo.gridMin + new Vector3Int(-1, 0, -1);
        if (grid.GetAtPosition(neigDir, MachineTypeEnum.Stairs, out curIndex))
        {
            var definition = MachineManager.instance.GetMachineList<StairsInstance, StairsDefinition>(MachineTypeEnum.Stairs);
            ref var instance = ref definition.myInstances[curIndex];
            instance.RefreshSnapPoints();
        }
            
        neigDir = gridInfo.gridMin + new Vector3Int(1, 0, -1);
        if (grid.GetAtPosition(neigDir, MachineTypeEnum.Stairs, out curIndex))
        {
            var definition = MachineManager.instance.GetMachineList<StairsInstance, StairsDefinition>(MachineTypeEnum.Stairs);
            ref var instance = ref definition.myInstances[curIndex];
            instance.RefreshSnapPoints();
        }
    }

    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting)
    {
        if (isConnecting)
        {
            RefreshSnapPoints();
            return;
        }
        
        RefreshSnapPoints();
    }
    
    public void SimUpdate(float dt)
    {
        
    }

    void IMachineInstance<StairsInstance>.CopyFrom(in StairsInstance src)
    {
        CopyFrom(in src);
    }
}
