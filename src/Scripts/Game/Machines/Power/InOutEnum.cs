/// <summary>
/// Direction flag with two values: Input or Output.
/// </summary>
public enum InOutEnum
{
    Input,
    Output
}
