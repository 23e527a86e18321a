/// <summary>
/// Two states for a databank entry: locked or unlocked.
/// </summary>
public enum DatabankEntryState
{
    Locked,
    Unlocked
}
