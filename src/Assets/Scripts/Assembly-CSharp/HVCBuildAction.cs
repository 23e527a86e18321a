public class HVCBuildAction : BuildMachineAction
{
    public HvcBuildInfo info;
}
