public class ExplosiveBuildAction : BuildMachineAction
{
    public ExplosiveBuildInfo info;
}
