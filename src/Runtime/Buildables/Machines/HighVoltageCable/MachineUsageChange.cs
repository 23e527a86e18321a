/// <summary>
/// Links a usage blueprint to one usage index within it.
/// </summary>
public class MachineUsageChange
{
    public MachineUsageBlueprint blueprint;
    public int                   usageIndex;
}
