/*
 * Writes ints and bytes to a stream and reads fixed-length chunks back into a caller's buffer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

public static class Scribe
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void WriteInt32(Stream stream, int value)
    {
        // BitConverter uses the machine's byte order, so the reader must share it.
        stream.Write(BitConverter.GetBytes(value), 0, sizeof(int));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void WriteByte(Stream stream, byte value)
    {
        stream.WriteByte(value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryDeserializeInt32(Stream stream, ref byte[] buffer)
    {
        return TryDeserializeChunk(stream, ref buffer, sizeof(int));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryDeserializeChunk(Stream stream, ref byte[] buffer, int length)
    {
        int read = 0;
        // Stream.Read may return fewer bytes than asked, so this loops until length bytes fill the
        // buffer from offset 0. Reaching the end of the stream first returns false and leaves
        // partial data. The buffer must hold at least length bytes.
        while (read < length)
        {
            int n = stream.Read(buffer, read, length - read);
            if (n <= 0)
                return false;
            read += n;
        }
        return true;
    }
}
