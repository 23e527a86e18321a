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

        [IgnoreDataMember] public int x { get => position.x; set => position.x = value; }
        [IgnoreDataMember] public int y { get => position.y; set => position.y = value; }
        [IgnoreDataMember] public int z { get => position.z; set => position.z = value; }

        [IgnoreDataMember] public int xMin => Math.Min(position.x, position.x + size.x);
        [IgnoreDataMember] public int yMin => Math.Min(position.y, position.y + size.y);
        [IgnoreDataMember] public int zMin => Math.Min(position.z, position.z + size.z);
        [IgnoreDataMember] public int xMax => Math.Max(position.x, position.x + size.x);
        [IgnoreDataMember] public int yMax => Math.Max(position.y, position.y + size.y);
        [IgnoreDataMember] public int zMax => Math.Max(position.z, position.z + size.z);

        [IgnoreDataMember]
        public Vector3Int min
        {
            get => new Vector3Int(xMin, yMin, zMin);
            set => SetMinMax(value, max);
        }

        [IgnoreDataMember]
        public Vector3Int max
        {
            get => new Vector3Int(xMax, yMax, zMax);
            set => SetMinMax(min, value);
        }

        [IgnoreDataMember]
        public Vector3 center => new Vector3(x + size.x / 2f, y + size.y / 2f, z + size.z / 2f);

        public void SetMinMax(Vector3Int minPosition, Vector3Int maxPosition)
        {
            position = minPosition;
            size = maxPosition - minPosition;
        }

        public bool Contains(Vector3Int point)
        {
            return point.x >= xMin && point.y >= yMin && point.z >= zMin
                && point.x < xMax && point.y < yMax && point.z < zMax;
        }

        public static bool operator ==(BoundsInt lhs, BoundsInt rhs) => lhs.position == rhs.position && lhs.size == rhs.size;
        public static bool operator !=(BoundsInt lhs, BoundsInt rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is BoundsInt b && Equals(b);
        public bool Equals(BoundsInt other) => position.Equals(other.position) && size.Equals(other.size);
        public override int GetHashCode() => HashCode.Combine(position, size);

        public override string ToString() => "Position: " + position + ", Size: " + size;
    }
}
