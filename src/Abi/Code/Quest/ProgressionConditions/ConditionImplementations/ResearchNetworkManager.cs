/// <summary>
/// Shared instance holding a research flag and the unlock it refers to.
/// </summary>
public class ResearchNetworkManager
{
    public static ResearchNetworkManager instance = new ResearchNetworkManager();

    public bool isResearching;
    public Unlock researchingUnlock;
}
