/// <summary>
/// Quest state flags; the quest counts as begun when either started or completed is set.
/// </summary>
public class QuestProgress
{
    public bool HasStarted;
    public bool IsCompleted;

    public bool HasCompletedOrStarted
    {
        get { return HasStarted || IsCompleted; }
    }
}
