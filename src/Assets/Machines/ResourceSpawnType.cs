/// <summary>
/// Names three resource spawn modes, with DEFAULT as the zero value.
/// </summary>
public enum ResourceSpawnType {
    DEFAULT,
    TABLE_SPREADING,
    DIRECT_TO_MOO_PORTAL
}
