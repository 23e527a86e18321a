/*
 * One language entry: display name, language and territory codes, and the matching Unity system
 * language.
 */
using UnityEngine;

public class SymbolicLanguage
{
    public string fullName;
    public string language;
    public string territory;
    public SystemLanguage systemLanguage;

    public SymbolicLanguage(string fullName, string language, string territory, SystemLanguage systemLanguage)
    {
        this.fullName = fullName;
        this.language = language;
        this.territory = territory;
        this.systemLanguage = systemLanguage;
    }
}
