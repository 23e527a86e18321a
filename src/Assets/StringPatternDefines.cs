/*
 * Holds a serialized list of from/to string pairs and applies the first pair whose from text
 * occurs in an input. Every public method calls Init first, which rebuilds _patternLookup from
 * patterns, so edits to the list take effect on the next call. Replace swaps every occurrence of
 * the matched text for its to text, Remove deletes it, and HasPattern reports which pair matched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "StringPatternDefines", menuName = "Defines/String Pattern Defines")]
public partial class StringPatternDefines : ScriptableObject
{

    [Serializable]
    public struct FromTo
    {
        public string from;
        public string to;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FromTo(string from, string to)
        {
            this.from = from;
            this.to = to;
        }
    }
    public string fromPattern;
    public string toPattern;


    public List<FromTo> patterns;
    public Dictionary<string, string> _patternLookup;
    public Dictionary<string, string> patternLookup
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            Init();
            return _patternLookup;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        if (patterns == null)
            patterns = new List<FromTo>();
        if (_patternLookup == null)
            _patternLookup = new Dictionary<string, string>();

        // The lookup is rebuilt from scratch on each call. When two entries share a from value,
        // the later one wins. Null or empty from values are skipped, since every string contains
        // the empty string.
        _patternLookup.Clear();
        foreach (var item in patterns)
        {
            if (!string.IsNullOrEmpty(item.from))
                _patternLookup[item.from] = item.to;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(string fromItem, string toItem = "")
    {
        Init();

        FromTo fromTo = new FromTo(fromItem, toItem);

        // A pair added here is not in _patternLookup until the next Init, which every other public
        // method runs first.
        patterns.Add(fromTo);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear()
    {
        Init();
        patterns.Clear();

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Replace(string toReplace)
    {
        Init();

        if (HasPattern(toReplace, out var fromTo))
        {
            toReplace = toReplace.Replace(fromTo.from, fromTo.to);
        }

        return toReplace;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Remove(string toRemovePatternFrom)
    {
        Init();
        if (HasPattern(toRemovePatternFrom, out var fromTo))
        {
            toRemovePatternFrom = toRemovePatternFrom.Replace(fromTo.from, string.Empty);
        }

        return toRemovePatternFrom;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPattern(string toCheck, out FromTo patternConversion)
    {
        Init();
        bool contains = false;
        patternConversion = new FromTo();
        // Dictionary enumeration order is not part of its contract, so when several keys occur in
        // the input, which one matches is not guaranteed. At most one pair is applied per call.
        foreach (var item in _patternLookup)
        {
            // A null toCheck throws here as soon as the lookup holds at least one entry.
            if (toCheck.Contains(item.Key))
            {
                contains = true;
                patternConversion = new FromTo(item.Key, item.Value);
                break;
            }
        }

        return contains;
    }


    /// <summary>
    /// Applies the given pair directly, without a lookup, and returns text unchanged when from is
    /// null or empty. For example, ("ab","x") turns "abcab" into "xcx".
    /// </summary>
    public static string GetResultForComplete(string text, FromTo conversion)
    {
        return string.IsNullOrEmpty(conversion.from) ? text : text.Replace(conversion.from, conversion.to);
    }
}
