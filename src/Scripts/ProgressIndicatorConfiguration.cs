/// <summary>
/// Maps a resource id to its machine type through the builder info lookup.
/// </summary>
public static class ProgressIndicatorConfiguration
{
    public static MachineTypeEnum GetMachineTypeEnumFromResourceId(int resourceId)
    {
        return MachineProperties.InfoByResourceId(resourceId).GetInstanceType();
    }
}
