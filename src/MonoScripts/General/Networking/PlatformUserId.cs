/*
 * Wraps a numeric user id and compares only that id, so equal ids hash alike and match as
 * dictionary or set keys; ToString prints the id in decimal.
 */
using System;

[Serializable]
public struct PlatformUserId : IEquatable<PlatformUserId>
{
    public ulong id;

    public bool Equals(PlatformUserId other)
    {
        return id == other.id;
    }

    public override bool Equals(object obj)
    {
        return obj is PlatformUserId other && Equals(other);
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public override string ToString()
    {
        return id.ToString();
    }
}
