/*
 * Chains two StringPatternDefines assets. resourcePatterns runs first and must be assigned;
 * controllerPatterns runs on that result only if it is set, so each set replaces or removes at
 * most one matched pattern.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "StringPatternsList", menuName = "Defines/String Patterns List")]
public class StringPatternsList : ScriptableObject
{
    public StringPatternDefines resourcePatterns;
    public StringPatternDefines controllerPatterns;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Replace(string toReplace)
    {
        var replaced = resourcePatterns.Replace(toReplace);

        // The second pass sees the first pass's output, so a resource replacement can create or
        // remove text that the controller patterns then match.
        if (controllerPatterns != null)
            replaced = controllerPatterns.Replace(replaced);

        return replaced;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Remove(string toRemovePatternFrom)
    {
        var removed =resourcePatterns.Remove(toRemovePatternFrom);

        if(controllerPatterns != null)
            removed = controllerPatterns.Remove(removed);

        return removed;
    }
}
