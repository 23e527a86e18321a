// Stand-in for Voxeland5's byte-array decompression: turns the bytes that Matrix3.Compress gave back into the raw bytes.
using System.IO;
using System.IO.Compression;

namespace Voxeland5
{
    public static class CompressionExtensions
    {
        public static void Decompress(this byte[] compressed, out byte[] bytes)
        {
            using (var input = new MemoryStream(compressed ?? new byte[0]))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                if (compressed != null && compressed.Length > 0) gzip.CopyTo(output);
                bytes = output.ToArray();
            }
        }
    }
}
