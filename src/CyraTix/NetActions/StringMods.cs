/// <summary>
/// Rich-text helpers: a recycle sprite tag, and a size-wrapped prefix placed before a number with
/// thousands separators.
/// </summary>
public static class StringMods
{
    public const string recycle = "<sprite name=\"recycle\">";

    public static string FormatStringNumber(string mod, int number, int size)
    {
        return "<size=" + size + ">" + mod + "</size>" + number.ToString("N0");
    }
}
