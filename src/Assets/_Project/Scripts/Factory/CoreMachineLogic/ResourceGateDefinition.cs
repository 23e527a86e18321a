/*
 * Defines the resource gate machine type. It wires the gate's resource functions and gives each
 * new instance its own inventories. On build it looks up the instance's gated-door configuration
 * by id and attaches a new GameObject with five inactive children. The instance's interaction
 * state and configuration id are saved as extra data and restored on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceGateDefinition : MachineDefinition<ResourceGateInstance, ResourceGateDefinition>
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.ResourceGate;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<ResourceGateInstance> CreateResourceContainerImplementation()
    {
        // Adding and validating resources delegate to the static methods on ResourceGateInstance.
        return new FunctionContainerForMachineInstance<ResourceGateInstance>()
        {
            addResources = ResourceGateInstance.AddResources,
            validateAddResources = ResourceGateInstance.ValidateAddResources,
            takeAll = (ref ResourceGateInstance machine) =>
            {
                List<ResourceStack> result = new List<ResourceStack>();
                ref var inv = ref machine.GetInputInventory();
                // The lock is toggled once before and once after the copy, so it is back in its
                // starting state when the lambda returns. The stacks are added to the list without
                // being taken out of the inventory.
                machine.commonInfo.ToggleInventoryLock(0);
                for (int i = 0; i < inv.numSlots; i++)
                {
                    result.Add(inv.myStacks[i]);
                }
                machine.commonInfo.ToggleInventoryLock(0);
                return result;
            },

            peekResourcesToTake = (ref ResourceGateInstance machine) =>
            {
                // Builds a fresh function container and runs its takeAll, so peeking returns the
                // same list takeAll would.
                return CreateResourceContainerImplementation().takeAll(ref machine);
            },
        };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void InitInstance(ref ResourceGateInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // Each instance gets a new array sized by numInventories, and every slot is initialized.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
            newInstance.commonInfo.inventories[i].InitData();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<ResourceGateInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        int configId = instRef.Get().configId;
        // List.Find returns null when no configuration has this uniqueId, and that null is passed
        // to SetConfig.
        instRef.Get().SetConfig(GameDefines.instance.gatedDoorConfigurations.Find(c => c.uniqueId == configId));
        GameObject gate = new GameObject(name);
        // Five inactive children, named after the definition with an index suffix, are parented
        // under the new gate object before it is handed to the instance.
        for (int i = 0; i < 5; i++)
        {
            GameObject part = new GameObject(name + " " + i);
            part.SetActive(false);
            part.transform.SetParent(gate.transform);
        }
        instRef.Get().SetGameObjReference(gate);
        base.OnBuild(instRef, in saveData);
    }

    #region Data

    [Serializable]
    public class ExtraResourceGateSaveData {
        public int interactionState;
        public int configId;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref ResourceGateInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        // Save main grid information
        base.SaveStateData(ref inst, ref saveData);

        // Only the interaction state and the configuration id are added beyond the base grid data.
        ExtraResourceGateSaveData extraSaveData = new()
        {
            interactionState = inst.interactionState,
            configId = inst.configId,
        };

        saveData.SetExtraData(extraSaveData);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref ResourceGateInstance inst, in SaveState.BuildableSaveData saveData)
    {
        // If we have networked grid info, load that information first.
        base.LoadStateData(ref inst, in saveData);
        // A save without extra data leaves the instance's configId and interactionState as they
        // already were.
        if (!saveData.HasExtraData())
            return;

        // Deserialize give info
        var extraLoadData = saveData.ConvertExtraData<ExtraResourceGateSaveData>();

        inst.configId = extraLoadData.configId;
        inst.interactionState = extraLoadData.interactionState;
    }
    #endregion
}
