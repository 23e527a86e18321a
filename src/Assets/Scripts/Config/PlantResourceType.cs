/// <summary>
/// Three plant resource kinds, with None as the default zero value.
/// </summary>
public enum PlantResourceType
{
    None,
    ObjectSeed,
    Plant
}
