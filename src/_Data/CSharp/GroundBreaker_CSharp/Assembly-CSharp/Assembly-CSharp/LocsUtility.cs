/*
 * Extension methods translate a string key through the static hashConversions table. When the
 * table is null or lacks the key, the key itself comes back.
 */
using System.Collections.Generic;
using UnityEngine;
public static class LocsUtility
{
    public static HashSet<string> untranslated;
    public static Dictionary<string, string> hashConversions;
    public static HashSet<string> loggedFormatErrors;

    public static string Loc(this string hash)
    {
        return hashConversions != null && hashConversions.TryGetValue(hash, out string text) ? text : hash;
    }

    public static string LocTags(this string text)
    {
        return text.Loc();
    }

    /// <summary>
    /// Placeholders are filled in the translated text, so it must carry them. A placeholder index
    /// beyond args throws FormatException.
    /// </summary>
    public static string LocFormat(this string hash, params object[] args)
    {
        return string.Format(hash.Loc(), args);
    }
}
