/// <summary>
/// An unlock id plus whether it is a tech unlock or a terminal upgrade.
/// </summary>
public class ResearchData
{
    public enum UnlockType
    {
        Tech,
        ProductionTerminalUpgrade
    }

    public int unlockId;
    public UnlockType unlock;
}
