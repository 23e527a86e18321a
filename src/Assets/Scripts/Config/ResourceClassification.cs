/// <summary>
/// Three resource classifications, with NONE as the default zero value.
/// </summary>
public enum ResourceClassification
{
    NONE,
    FUEL,
    GAS
}
