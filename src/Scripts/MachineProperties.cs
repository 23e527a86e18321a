/// <summary>
/// Looks up builder info by resource id with a linear search. An id counts as a machine when a
/// match exists.
/// </summary>
public static class MachineProperties
{
    public static bool IsMachine(int resourceId)
    {
        return InfoByResourceId(resourceId) != null;
    }

    public static BuilderInfo InfoByResourceId(int resourceId)
    {
        return GameDefines.instance.buildableResources.Find(builder => builder.uniqueId == resourceId);
    }
}
