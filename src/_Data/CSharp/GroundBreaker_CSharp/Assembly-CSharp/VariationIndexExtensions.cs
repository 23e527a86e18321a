/// <summary>
/// Static class declaring no members, so it adds no extension methods.
/// </summary>
public static class VariationIndexExtensions
{
}
