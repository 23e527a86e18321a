/*
 * Serializable, MessagePack-packable vector structs in float, int, short and byte widths, each
 * convertible to and from the matching Unity vector by implicit operators. The Key attributes fix
 * each field's slot in the packed form. The integer variants compare by value and share one hash
 * recipe. The short and byte variants narrow from Vector3Int on the way in and widen back without
 * loss. SerializableVector3Byte is a class, so instances can be null.
 */
using System;
using System.Runtime.CompilerServices;
using MessagePack;
using UnityEngine;

[Serializable]
[MessagePackObject]
public struct SerializableVector3
{
    /// <summary>
    /// The key numbers set the slot each field occupies when packed. Changing them makes earlier
    /// packed data decode into different fields.
    /// </summary>
    [Key(0)]
    public float x;
    [Key(1)]
    public float y;
    [Key(2)]
    public float z;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3(float newX, float newY, float newZ)
    {
        x = newX;
        y = newY;
        z = newZ;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3(Vector3 vec)
    {
        x = vec.x;
        y = vec.y;
        z = vec.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator SerializableVector3(Vector3 vector)
    {
        return new SerializableVector3(vector);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator Vector3(SerializableVector3 serializedVector)
    {
        return new Vector3(serializedVector.x, serializedVector.y, serializedVector.z);
    }

    /// <summary>
    /// Each float uses its default ToString, so the decimal separator follows the current culture.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}

[Serializable]
[MessagePackObject]
public struct SerializableVector3Int : IEquatable<SerializableVector3Int>
{
    [Key(0)]
    public int x;
    [Key(1)]
    public int y;
    [Key(2)]
    public int z;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3Int(int newX, int newY, int newZ)
    {
        x = newX;
        y = newY;
        z = newZ;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3Int(Vector3Int vec)
    {
        x = vec.x;
        y = vec.y;
        z = vec.z;
    }

    public static SerializableVector3Int zero
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return new SerializableVector3Int(0, 0, 0); }
    }

    /// <summary>
    /// IgnoreMember keeps this computed property out of the packed form, so only x, y and z are
    /// written.
    /// </summary>
    [IgnoreMember]
    public Vector3Int value
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return new Vector3Int(x, y, z); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator SerializableVector3Int(Vector3Int vector)
    {
        return new SerializableVector3Int(vector);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator Vector3Int(SerializableVector3Int serializedVector)
    {
        return new Vector3Int(serializedVector.x, serializedVector.y, serializedVector.z);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object obj)
    {
        return (obj is SerializableVector3Int) && Equals((SerializableVector3Int)(obj));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(SerializableVector3Int other)
    {
        return x == other.x && y == other.y && z == other.z;
    }

    /// <summary>
    /// Starts at 17 and folds in z, then y, then x with multiplier 23 in unchecked arithmetic, so
    /// overflow wraps. Example (1, 2, 3): 17·23+3 = 394, 394·23+2 = 9064, 9064·23+1 = 208473. (3,
    /// 2, 1) gives 207417, so component order matters.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
        unchecked
        {
            int hash =  17;
            hash = hash * 23 + z.GetHashCode();
            hash = hash * 23 + y.GetHashCode();
            hash = hash * 23 + x.GetHashCode();
            return hash;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}

[Serializable]
[MessagePackObject]
public struct SerializableVector3Short : IEquatable<SerializableVector3Short>
{
    [Key(0)]
    public short x;
    [Key(1)]
    public short y;
    [Key(2)]
    public short z;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3Short(short newX, short newY, short newZ)
    {
        x = newX;
        y = newY;
        z = newZ;
    }

    /// <summary>
    /// Each component is cast to short. In an unchecked context, values outside −32768 to 32767
    /// keep only their low 16 bits, so 40000 becomes −25536.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SerializableVector3Short(Vector3Int vec)
    {
        x = (short)vec.x;
        y = (short)vec.y;
        z = (short)vec.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator SerializableVector3Short(Vector3Int vector)
    {
        return new SerializableVector3Short(vector);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator Vector3Int(SerializableVector3Short serializedVector)
    {
        return new Vector3Int(serializedVector.x, serializedVector.y, serializedVector.z);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object obj)
    {
        return (obj is SerializableVector3Short) && Equals((SerializableVector3Short)(obj));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(SerializableVector3Short other)
    {
        return x == other.x && y == other.y && z == other.z;
    }

    /// <summary>
    /// Same 17 and 23 recipe as the int variant, folding z, y, x; equal vectors always give equal
    /// hashes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 23 + z.GetHashCode();
            hash = hash * 23 + y.GetHashCode();
            hash = hash * 23 + x.GetHashCode();
            return hash;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}

[Serializable]
[MessagePackObject]
public class SerializableVector3Byte
{
    [Key(0)]
    public byte x;
    [Key(1)]
    public byte y;
    [Key(2)]
    public byte z;

    /// <summary>
    /// The cast to byte keeps only the low 8 bits in an unchecked context, so 300 becomes 44 and −1
    /// becomes 255. Converting back yields those values, not the originals.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator SerializableVector3Byte(Vector3Int vector)
    {
        return new SerializableVector3Byte()
        {
            x = (byte)vector.x,
            y = (byte)vector.y,
            z = (byte)vector.z
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator Vector3Int(SerializableVector3Byte serializedVector)
    {
        return new Vector3Int(serializedVector.x, serializedVector.y, serializedVector.z);
    }

    /// <summary>
    /// The type test rejects null and other types before the typed Equals runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object obj)
    {
        return (obj is SerializableVector3Byte) && Equals((SerializableVector3Byte)(obj));
    }

    /// <summary>
    /// Compares component by component. The null check compares by reference, since the class
    /// defines no equality operator.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(SerializableVector3Byte other)
    {
        return other != null && x == other.x && y == other.y && z == other.z;
    }

    /// <summary>
    /// A byte's hash equals its value, so (1, 2, 3) hashes to 208473, the same as in the int
    /// variant.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 23 + z.GetHashCode();
            hash = hash * 23 + y.GetHashCode();
            hash = hash * 23 + x.GetHashCode();
            return hash;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
