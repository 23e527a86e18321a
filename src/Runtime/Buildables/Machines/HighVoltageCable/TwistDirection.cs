/// <summary>
/// Single-valued enum whose only member, Default, has the value 0.
/// </summary>
public enum TwistDirection
{
    Default
}
