/// <summary>
/// Resource info subtype that adds no members to ResourceInfo.
/// </summary>
public class MasterItemResourceInfo : ResourceInfo
{
}
