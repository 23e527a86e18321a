public class ConveyorBuildAction : BuildMachineAction
{
    public ConveyorBuildInfo info;
}
