/*
 * Fixed table of supported languages, with lookups by system language, name prefix, language and
 * territory codes, or exact name. Each lookup returns the first match in table order, and a miss
 * gives null or, for the index lookup, -1.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Languages
{
    public struct LanguageOption
    {
        public string fullName;
    }

    public static readonly SymbolicLanguage en_US = new SymbolicLanguage("English (US)", "en", "US", SystemLanguage.English);

    public static readonly SymbolicLanguage[] all =
    {
        en_US,
        new SymbolicLanguage("French", "fr", "FR", SystemLanguage.French),
        new SymbolicLanguage("German", "de", "DE", SystemLanguage.German),
        new SymbolicLanguage("Italian", "it", "IT", SystemLanguage.Italian),
        new SymbolicLanguage("Spanish", "es", "ES", SystemLanguage.Spanish),
        new SymbolicLanguage("Portuguese (Portugal)", "pt", "PT", SystemLanguage.Portuguese),
        new SymbolicLanguage("Portuguese (Brazilian)", "pt", "BR", SystemLanguage.Portuguese),
    };

    public static string defaultName => en_US.fullName;

    public static LanguageOption? GetLanguageOptionFor(SystemLanguage systemLanguage)
    {
        // Both Portuguese entries share SystemLanguage.Portuguese, so this picks the Portugal one
        // and never the Brazilian one.
        var match = all.FirstOrDefault(l => l.systemLanguage == systemLanguage);
        return match == null ? (LanguageOption?)null : new LanguageOption { fullName = match.fullName };
    }

    public static SymbolicLanguage GetSymbolicLanguageFromNameLookup(string name)
    {
        // An empty name would be a prefix of every entry, so it returns null instead of English
        // (US).
        if (string.IsNullOrEmpty(name))
            return null;
        // The prefix match ignores case, so "port" returns Portuguese (Portugal).
        return all.FirstOrDefault(l => l.fullName.StartsWith(name, StringComparison.OrdinalIgnoreCase));
    }

    public static SymbolicLanguage GetFromLanguageAndTerritory(string language, string territory)
    {
        // A null language matches any code, so (null, "BR") finds Portuguese (Brazilian). The
        // territory is compared exactly.
        return all.FirstOrDefault(l => (language == null || l.language == language) && l.territory == territory);
    }

    public static SymbolicLanguage GetFromName(string name)
    {
        return all.FirstOrDefault(l => l.fullName == name);
    }

    public static int GetIndexFromSelectedLanguage(string name)
    {
        // No entry is null, so a name miss makes IndexOf return -1.
        return Array.IndexOf(all, GetFromName(name));
    }
}
