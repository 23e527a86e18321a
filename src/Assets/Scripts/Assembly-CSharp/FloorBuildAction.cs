public class FloorBuildAction : BuildMachineAction
{
    public FloorBuildInfo info;
}
