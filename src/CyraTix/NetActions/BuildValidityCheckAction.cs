/// <summary>
/// Validity-check request carrying option strings and network action info.
/// </summary>
public struct BuildValidityCheckAction
{
    public string[] options;
    public NetworkActionInfo actionInfo;
}
