// Stand-in for Voxeland5.Matrix3: a box of values addressed by x, y and z, with the raw bytes it is stored and sent as.
using System.IO;
using System.IO.Compression;

namespace Voxeland5
{
    public class Matrix3<T>
    {
        public int xSize;
        public int ySize;
        public int zSize;
        public T[,,] Data;
        public byte[] vertexBytes;
        public UnityEngine.Object unmanagedMemory;

        public Matrix3(int xSize, int ySize, int zSize)
        {
            this.xSize = xSize;
            this.ySize = ySize;
            this.zSize = zSize;
            Data = new T[xSize, ySize, zSize];
        }

        public Matrix3(byte[] bytes)
        {
            vertexBytes = bytes;
        }

        public T this[int x, int y, int z]
        {
            get => Data[x, y, z];
            set => Data[x, y, z] = value;
        }

        public byte[] Compress()
        {
            var raw = vertexBytes ?? new byte[0];
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Fastest, true))
                    gzip.Write(raw, 0, raw.Length);
                return output.ToArray();
            }
        }
    }
}
