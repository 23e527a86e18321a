public class ResearchNetworkManager
{
    public static ResearchNetworkManager IL = new ResearchNetworkManager();

    public bool isResearching;
    public Unlock researchingUnlock;
}
