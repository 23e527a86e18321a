/// <summary>
/// Base resource ids: NONE, then one named resource.
/// </summary>
public enum BaseResourceEnum {
    NONE,
    FLUROCA_CORE_ID
}
