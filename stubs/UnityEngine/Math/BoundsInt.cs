// Stand-in for UnityEngine.BoundsInt: the engine's maths, written for this build.
using System;
using System.Runtime.Serialization;

namespace UnityEngine
{
    [Serializable]
    public struct BoundsInt : IEquatable<BoundsInt>
    {
        public Vector3Int position;
        public Vector3Int size;

        public BoundsInt(int xMin, int yMin, int zMin, int sizeX, int sizeY, int sizeZ)
        {
            position = new Vector3Int(xMin, yMin, zMin);
            size = new Vector3Int(sizeX, sizeY, sizeZ);
        }

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            this.position = position;
            this.size = size;
        }

        // A negative size extends the box below its position.
        [IgnoreDataMember] public Vector3Int min => Vector3Int.Min(position, position + size);

        public static bool operator ==(BoundsInt lhs, BoundsInt rhs) => lhs.position == rhs.position && lhs.size == rhs.size;
        public static bool operator !=(BoundsInt lhs, BoundsInt rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is BoundsInt b && Equals(b);
        public bool Equals(BoundsInt other) => position.Equals(other.position) && size.Equals(other.size);
        public override int GetHashCode() => HashCode.Combine(position, size);

        public override string ToString() => "Position: " + position + ", Size: " + size;
    }
}
