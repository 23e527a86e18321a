// Stand-in for Voxeland5's byte decompression: turns the bytes Matrix3.Compress wrote back into the raw voxel bytes.
using System.IO;
using System.IO.Compression;

namespace Voxeland5
{
    public static class MatrixBytes
    {
        public static void Decompress(this byte[] compressed, out byte[] bytes)
        {
            using (var input = new MemoryStream(compressed ?? new byte[0]))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                gzip.CopyTo(output);
                bytes = output.ToArray();
            }
        }
    }
}
