/// <summary>
/// Break state values, from no break to a full break.
/// </summary>
public enum BreakLevel
{
    None,
    Full
}
