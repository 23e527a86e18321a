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
    public ProceduralRBALVisuals structMesh;
    public bool shouldUseColliderMasks = true;
    
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Structure;
    }

    public override MachineInstanceList<StructureInstance, StructureDefinition> GenerateMachineList()
    {
        var retval = new StructureMachineList();
        retval.myDef = this;
        retval.Init(this);
        return retval;
    }

    public override void InitInstance(ref StructureInstance newInstance)
    {
        base.InitInstance(ref newInstance);
    }

    public override void OnBuild(MachineInstanceRef<StructureInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        GameObject wall = new GameObject(name);
        wall.transform.rotation = instRef.GetGridInfo().orientation;
        instRef.Get().SetGameObjReference(wall);
        base.OnBuild(instRef, in saveData);
    }

    public override void RotateBy(ref StructureInstance inst, int amount)
    {
        amount = amount * 90 % 360;
        
        if(amount < 0)
            amount += 360;
        var newYaw = (inst.commonInfo.transform.rotation.eulerAngles.y + amount) % 360f;
        var newRotation = Quaternion.Euler(0f, newYaw, 0f);

        BlockInfo.ReportIllegalBuildableSwitch("Structure", GridHelpers.RotationQuaternionToSize(inst.commonInfo.transform.rotation, in inst.gridInfo.size), 
            GridHelpers.RotationQuaternionToSize(newRotation, in inst.gridInfo.size));
        inst.commonInfo.transform.rotation = newRotation;
        inst.UpdateAndBindRotationInfoFromQuaternion(inst.commonInfo.transform.rotation);
    }
    
    public override string GetInteractString()
    {
        var retval = base.GetInteractString();
        var curSave = Player.instance.interaction.targetMachineRef;
        if (curSave.IsValid() && curSave.GetCommonInfo().isDamaged)
        {
            retval = "Auto-Repair " + retval;
        }
        return retval;
    }

    public override bool ShowInteractHudPrompt()
    {
        if (Player.instance.interaction == null) return true;
        var curSave = Player.instance.interaction.targetMachineRef;
        if (curSave.IsValid() && curSave.GetCommonInfo().isDamaged)
        {
            return GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.networkedPlayer);
        }

        if (curSave.IsValid() && (curSave.GetGridInfo().worldGridPosition - Player.instance.transform.position).sqrMagnitude <= Player.instance.interaction.interactionRange * Player.instance.interaction.interactionRange)
        {
            return GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.networkedPlayer);
        }

        return false;
    }
    
    public override void SaveStateData(ref StructureInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        saveData.extraData = new ExtraStructureSaveData()
        {
            variationIndex = (int) inst.commonInfo.variationIndex
        };
    }

    public override void LoadStateData(ref StructureInstance inst, in SaveState.BuildableSaveData saveData)
    {
        var customSaveData = ((ExtraStructureSaveData) saveData.extraData);
        if (customSaveData != null)
        {
            inst.commonInfo.variationIndex = customSaveData.variationIndex;
        }
    }

    public override GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData)
    {
        var retval = base.BuildGenericInstanceFromSave(in saveData);
        var b = retval.IsValid() ? MachineManager.instance.GetGridInfo(retval) : GridInfo.NullGridInfo();
        if (retval.IsValid() && saveData.damaged)
        {
            ((StructureMachineList) myMachineList).TemporarilyDisableAsBuildability(retval);

#if enable_debug
        Debug.LogWarning($"A0 whilst loading data {retval.listIndex} {retval.myIndex} {retval.funcContainer.GetCurrentInstanceRef().voxelOverlapRemovalCounter}");
#endif
        }
        return retval;
    }
}
