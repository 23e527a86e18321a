public abstract partial class ProgressionCondition
{
    [System.NonSerialized] public QuestData quest;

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
