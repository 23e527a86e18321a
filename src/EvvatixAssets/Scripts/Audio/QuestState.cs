/// <summary>
/// Three lifecycle states a quest can be in: inactive, active, complete.
/// </summary>
public enum QuestState
{
    Inactive,
    Active,
    Complete
}
