/*
 * Per-instance data for a teleporter pad: grid placement, power, common info and definition,
 * exposed through the machine instance interface. It has no inventories, does nothing in its
 * simulation step, and adds a helper for the integer centre of its grid box.
 */
using System;
using UnityEngine;
using Mirror;
using Rewired;

[Serializable]
public struct TeleporterPadInstance : IMachineInstance<TeleporterPadInstance, TeleporterPadDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;

    public CommonMachineInfo commonInfo;
    public TeleporterPadDefinition _myDef;
    
    public TeleporterPadDefinition myDef
    {
        get => _myDef;
        set {
            _myDef = value;
        }
    }

    public FunctionContainerForMachineInstance<TeleporterPadInstance> funcStruct
    {
        get => _myDef.funcContainer;
    }

    public ref CommonMachineInfo GetCommonInfoRef(ref TeleporterPadInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    public ref GridInfo GetGridInfoRef(ref TeleporterPadInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    public ref PowerInfo GetPowerInfoRef(ref TeleporterPadInstance inst)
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
        // No setter and no initializer, so this stays 0.
        get;
    }

    public Vector3Int mCenter
    {
        // Integer midpoint per axis, truncated toward zero as C# integer division does: xMin 2 and
        // xMax 5 give 3, while -5 and -2 give -3.
        get => new Vector3Int((gridInfo.xMin + gridInfo.xMax) / 2, (gridInfo.yMin + gridInfo.yMax) / 2, (gridInfo.zMin + gridInfo.zMax) / 2);
    }

    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.SetGameObjReference(obj);
    }

    public void CopyFrom(in TeleporterPadInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        
        commonInfo = src.commonInfo; 
        
        _myDef = src._myDef;
    }

    public void SimUpdate(float dt)
    {
        
    }

    void IMachineInstance<TeleporterPadInstance>.CopyFrom(in TeleporterPadInstance src)
    {
        CopyFrom(in src);
    }
}
