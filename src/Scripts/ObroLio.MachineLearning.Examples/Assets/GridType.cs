/// <summary>
/// Kinds of grid; GridTile is the only one.
/// </summary>
public enum GridType
{
    GridTile
}
