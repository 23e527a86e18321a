/*
 * Equality comparers for the SoundType and PlayerAction enums that compare with == and hash to the
 * enum's integer value, for use by hashed collections keyed by these enums.
 */
using System.Collections.Generic;

public struct EnumComparerSoundType : IEqualityComparer<SoundType>
{
    public bool Equals(SoundType x, SoundType y)
    {
        return x == y;
    }

    public int GetHashCode(SoundType obj)
    {
        return (int)obj;
    }
}

public struct EnumComparerPlayerAction : IEqualityComparer<PlayerAction>
{
    public bool Equals(PlayerAction x, PlayerAction y)
    {
        return x == y;
    }

    public int GetHashCode(PlayerAction obj)
    {
        return (int)obj;
    }
}
