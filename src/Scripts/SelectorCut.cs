/// <summary>
/// Plain data that pairs a chance value with an array of command strings.
/// </summary>
public class SelectorCut
{
    public int chance;
    public string[] commands;
}
