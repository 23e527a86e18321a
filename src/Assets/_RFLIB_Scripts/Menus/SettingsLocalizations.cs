/*
 * Holds a per-language string table, empty at startup, and every SettingsOptions member name
 * ordered by value.
 */
using System;
using System.Collections.Generic;

public static class SettingsLocalizations
{
    public static readonly Dictionary<SymbolicLanguage, string[]> Keys = new Dictionary<SymbolicLanguage, string[]>();

    public static readonly string[] LocKeys = Enum.GetNames(typeof(SettingsOptions));
}
