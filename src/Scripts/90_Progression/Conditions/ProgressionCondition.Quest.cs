public abstract partial class ProgressionCondition
{
    /// <summary>
    /// The owning quest; NonSerialized keeps it out of the condition's serialized data.
    /// </summary>
    [System.NonSerialized] public QuestData quest;
    /// <summary>
    /// Static map from machine type to lists of machine references, shared by every condition.
    /// </summary>
    public static System.Collections.Generic.Dictionary<MachineTypeEnum, System.Collections.Generic.List<GenericMachineInstanceRef>> s_activeMachines = new System.Collections.Generic.Dictionary<MachineTypeEnum, System.Collections.Generic.List<GenericMachineInstanceRef>>();

    // ---------------------------------------------------------------------------------------------------
    // The machine built for a gated door configuration: a production terminal whose tiers hold it, a repairable
    // elevator whose configurations hold it, or a resource gate set to it.
    public static bool TryGetActiveGate(GatedDoorConfiguration doorConfig, out GenericMachineInstanceRef gate)
    {
        // The out value starts invalid, so every early exit and every search without a match hands
        // back INVALID_REFERENCE along with false.
        gate = GenericMachineInstanceRef.INVALID_REFERENCE;
        // A null config or a missing machine manager ends the search at once.
        if (doorConfig == null || MachineManager.instance == null) return false;

        MachineInstanceList<ProductionTerminalInstance, ProductionTerminalDefinition> terminals = MachineManager.instance.GetMachineList<ProductionTerminalInstance, ProductionTerminalDefinition>(MachineTypeEnum.ProductionTerminal);
        // Each loop stops once gate is valid, and the later loops then fail their condition at
        // once, so the first match wins in the order terminals, elevators, resource gates.
        for (int i = 0; i < terminals.curCount && !gate.IsValid(); i++)
        {
            // IsValidIndex skips unused entries; a terminal matches when its config exists and its
            // tiers list contains this door config.
            if (terminals.IsValidIndex(i) && terminals.myInstances[i].myConfig != null && terminals.myInstances[i].myConfig.tiers != null && terminals.myInstances[i].myConfig.tiers.Contains(doorConfig))
                gate = terminals.myInstances[i].commonInfo.CreateGenericRef();
        }

        MachineInstanceList<RepairableElevatorInstance, RepairableElevatorDefinition> elevators = MachineManager.instance.GetMachineList<RepairableElevatorInstance, RepairableElevatorDefinition>(MachineTypeEnum.RepairableElevator);
        for (int i = 0; i < elevators.curCount && !gate.IsValid(); i++)
        {
            // An elevator matches when the door config appears anywhere in its configs array.
            if (elevators.IsValidIndex(i) && elevators.myInstances[i].myConfigs != null && System.Array.IndexOf(elevators.myInstances[i].myConfigs, doorConfig) >= 0)
                gate = elevators.myInstances[i].commonInfo.CreateGenericRef();
        }

        MachineInstanceList<ResourceGateInstance, ResourceGateDefinition> resourceGates = MachineManager.instance.GetMachineList<ResourceGateInstance, ResourceGateDefinition>(MachineTypeEnum.ResourceGate);
        for (int i = 0; i < resourceGates.curCount && !gate.IsValid(); i++)
        {
            // A resource gate matches only by reference equality with its single config.
            if (resourceGates.IsValidIndex(i) && resourceGates.myInstances[i].myConfig == doorConfig)
                gate = resourceGates.myInstances[i].commonInfo.CreateGenericRef();
        }

        // True exactly when one of the three searches stored a reference.
        return gate.IsValid();
    }

    // ---------------------------------------------------------------------------------------------------
    public virtual bool CaresAboutMenu(QuestStatusAction.QuestMenus menu)
    {
        // Returns false for every menu unless a derived class overrides it.
        return false;
    }

    // ---------------------------------------------------------------------------------------------------
    public void ProcessQuestMarker(string tag)
    {
        // Reports success to OnPostConditionEvaluate only when the marker has already been
        // triggered; otherwise nothing is reported.
        if (PlayerQuestSystem.instance.HasQuestMarkerBeenTriggered(tag))
            OnPostConditionEvaluate(true);
    }
}
