/*
 * Builds a localized string and replaces each {rule} placeholder with its value.
 */
using System.Text;

public static class FastComplexString
{
    public static string GetString(string templateKey, params (string rule, string value)[] rules)
    {
        StringBuilder builder = new StringBuilder(templateKey.Loc());
        // When localization returns the key unchanged, the template is rebuilt from the
        // placeholders alone. For example, rules (a,"1") and (b,"2") give "12".
        if (builder.ToString() == templateKey)
        {
            builder.Clear();
            foreach (var (rule, _) in rules)
                builder.Append('{').Append(rule).Append('}');
        }
        foreach (var (rule, value) in rules)
            builder.Replace("{" + rule + "}", value);
        return builder.ToString();
    }
}
