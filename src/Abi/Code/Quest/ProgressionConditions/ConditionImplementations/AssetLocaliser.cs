/*
 * Looks up objects by string tag in one shared static dictionary, returning null for a null tag or
 * an unknown tag.
 */
using System.Collections.Generic;

public static class AssetLocaliser
{
    public static Dictionary<string, object> data = new Dictionary<string, object>();

    public static object GetData(string tag)
    {
        return tag != null && data.TryGetValue(tag, out object value) ? value : null;
    }
}
