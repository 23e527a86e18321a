using System;
using UnityEngine;
using Mirror;
using Rewired;

public class StructureDefinition : MachineDefinition<StructureInstance, StructureDefinition>
{
    [Serializable]
    public class ExtraStructureSaveData
    {
        public int variationIndex;
    }
    
    public bool isPowerConduit;
    
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Structure;
    }

    public override MachineInstanceList<StructureInstance, StructureDefinition> GenerateMachineList()
    {
        var retval = new StructureMachineList();
        retval.sharedInfo = this;
        retval.Init(this);
        return retval;
    }

    public override void InitInstance(ref StructureInstance newInstance)
    {
    }

    public override void RotateBy(ref StructureInstance inst, int amount)
    {
        amount %= 360;
        
        if(amount < 0)
            amount += 360;
        var newYaw = (inst.commonInfo._transform.rotation.eulerAngles.y + amount) % 360f;
        var newRotation = Quaternion.Euler(0f, newYaw, 0f);

        BlockInfo.ReportIllegalBuildableSwitch("Structure", GridHelpers.RotationQuaternionToSize(inst.commonInfo._transform.rotation, in inst.gridInfo.dimensions), 
            GridHelpers.RotationQuaternionToSize(newRotation, in inst.gridInfo.dimensions));
        inst.commonInfo._transform.rotation = newRotation;
        inst.UpdateAndBindRotationInfoFromQuaternion(inst.commonInfo._transform.rotation);
    }
    
    public override string GetInteractString()
    {
        var retval = base.GetInteractString();
        var curSave = GameManager.gm.structure.GetInstanceSaveData(Time.timeAsDouble);
        if (curSave != null && curSave.curHealth <= 0f)
        {
            retval = "Auto-Repair " + retval;
        }
        return retval;
    }

    public override bool ShowInteractHudPrompt()
    {
        if (GameManager.gm.structure == null) return true;
        var curSave = GameManager.gm.structure.GetInstanceSaveData(Time.timeAsDouble);
        if (curSave != null && curSave.curHealth <= 0f)
        {
            return GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.myInteract.cachedPS);
        }

        if (openRange[0].IsPointWithinBounds_InclusiveLL(Player.instance.myInteract.curObjectDistSqr))
        {
            return GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.myInteract.cachedPS);
        }

        return false;
    }
    
    public override void SaveStateData(ref StructureInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        saveData.customData = new ExtraStructureSaveData()
        {
            variationIndex = (int) inst.commonInfo.cachedVisuals.variationIndex
        };
    }

    public override void LoadStateData(ref StructureInstance inst, in SaveState.BuildableSaveData saveData)
    {
        var customSaveData = ((ExtraStructureSaveData) saveData.customData);
        if (customSaveData != null)
        {
            inst.commonInfo.cachedVisuals.variationIndex = customSaveData.variationIndex;
        }
    }

    public override GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData)
    {
        var retval = base.BuildGenericInstanceFromSave(in saveData);
        MachineManager.instance.GetAdditionalOccupiedCells(saveData.buildData.machineType, out var b, saveData.gridInfo.startCorner, saveData.gridInfo.rotation);
        if (saveData.structureData != null && saveData.structureData.health <= 0f)
        {
            MachineManager.instance._structureMachineList.TemporarilyDisableAsBuildability(retval);

#if enable_debug
        Debug.LogWarning($"A0 whilst loading data {retval.listIndex} {retval.myIndex} {retval.funcContainer.GetCurrentInstanceRef().voxelOverlapRemovalCounter}");
#endif
        }
        return retval;
    }
}
