/// <summary>
/// A plain holder for a single DrillInstance reference.
/// </summary>
public class BlastDrillInstance
{
    public DrillInstance drillInstance;
}
