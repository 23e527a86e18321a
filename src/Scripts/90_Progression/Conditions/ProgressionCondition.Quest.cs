public abstract partial class ProgressionCondition
{
    [System.NonSerialized] public QuestData quest;
    public static System.Collections.Generic.Dictionary<MachineTypeEnum, System.Collections.Generic.List<GenericMachineInstanceRef>> s_activeMachines = new System.Collections.Generic.Dictionary<MachineTypeEnum, System.Collections.Generic.List<GenericMachineInstanceRef>>();

    // ---------------------------------------------------------------------------------------------------
    public virtual bool CaresAboutMenu(QuestStatusAction.QuestMenus menu)
    {
        return false;
    }

    // ---------------------------------------------------------------------------------------------------
    public void ProcessQuestMarker(string tag)
    {
        if (PlayerQuestSystem.instance.HasQuestMarkerBeenTriggered(tag))
            OnPostConditionEvaluate(true);
    }
}
