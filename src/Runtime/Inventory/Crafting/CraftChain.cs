/// <summary>
/// Holds a single recipe reference as a ResourceInfo.
/// </summary>
public class CraftChain
{
    public ResourceInfo recipe;
}
