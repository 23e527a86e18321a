/*
 * Value type wrapping an integer resource id, where id 0 is None. Equality and hashing use only
 * the id.
 */
using System;

[Serializable]
public struct ResourceEnum : IEquatable<ResourceEnum>
{
    public int id;

    public static readonly ResourceEnum None = new ResourceEnum { id = 0 };

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static ResourceEnum IntToResourceEnum(int resId)
    {
        return new ResourceEnum { id = resId };
    }

    public static explicit operator int(ResourceEnum res) => res.id;

    public static bool operator ==(ResourceEnum a, ResourceEnum b) => a.id == b.id;

    public static bool operator !=(ResourceEnum a, ResourceEnum b) => a.id != b.id;

    public bool Equals(ResourceEnum other) => id == other.id;

    public override bool Equals(object obj) => obj is ResourceEnum other && Equals(other);

    /// <summary>
    /// Equal ids give equal hashes, so the struct works as a dictionary or set key.
    /// </summary>
    public override int GetHashCode() => id;
}
