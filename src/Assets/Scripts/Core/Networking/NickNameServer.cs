/// <summary>
/// Formats an id for display; null or empty gives an empty string, and rich text wraps it in bold
/// tags.
/// </summary>
public static class NickNameServer
{
    public static string PlayerPrettyPrint(string networkID, bool richText)
    {
        if (string.IsNullOrEmpty(networkID))
            return string.Empty;
        return richText ? "<b>" + networkID + "</b>" : networkID;
    }
}
