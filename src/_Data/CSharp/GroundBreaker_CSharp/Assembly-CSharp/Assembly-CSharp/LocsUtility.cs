using System.Collections.Generic;
using UnityEngine;
public static class LocsUtility
{
    public static HashSet<string> untranslated;
    public static Dictionary<string, string> hashConversions;
    public static HashSet<string> loggedFormatErrors;
}
