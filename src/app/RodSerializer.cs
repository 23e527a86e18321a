/*
 * Writes and reads binary record files. The SerializeRodFormat overloads open the file and hand a
 * BinaryWriter to the caller's callback. DeserializeRodFormat calls a reader callback again and
 * again until the stream ends, collecting the results in a list. I/O failures are logged as
 * warnings and reported as false or null instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class RodSerializer
{
    /// <summary>
    /// Wraps a BinaryReader so read callbacks get string and int readers. Strings use
    /// BinaryReader's length-prefixed format, which matches BinaryWriter.Write(string).
    /// </summary>
    public class RodReader
    {
        public BinaryReader binaryReader;

        public RodReader(BinaryReader binaryReader)
        {
            this.binaryReader = binaryReader;
        }

        public string ReadString()
        {
            return binaryReader.ReadString();
        }

        public int ReadInt32()
        {
            return binaryReader.ReadInt32();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool SerializeRodFormat(string path, Action<BinaryWriter> write, bool append = false)
    {
        try
        {
            // FileShare.None blocks other opens while the file is written. Create truncates an
            // existing file, and Append adds to its end.
            using (FileStream stream = File.Open(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Exceptions thrown by the callback are caught below as well, so a failing writer
                // leaves a partly written file and the method returns false.
                write(writer);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("RodSerializer could not write " + path + ": " + e.Message);
            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool SerializeRodFormat<T>(string path, T value, Action<BinaryWriter, T> write, bool append = false)
    {
        // Captures value in a closure so the single-callback overload does all the file handling.
        return SerializeRodFormat(path, writer => write(writer, value), append);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool SerializeRodFormat<T>(string path, List<T> values, Action<BinaryWriter, T> write)
    {
        // Writes the items in list order with nothing between them. This overload always truncates
        // the file because it never passes append.
        return SerializeRodFormat(path, writer =>
        {
            for (int i = 0; i < values.Count; i++)
            {
                write(writer, values[i]);
            }
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<T> DeserializeRodFormat<T>(string path, Func<RodReader, T> read)
    {
        // A missing file returns null, the same as a read failure, so the result alone does not
        // tell the two apart.
        if (!File.Exists(path))
        {
            return null;
        }
        List<T> values = new List<T>();
        try
        {
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                RodReader rodReader = new RodReader(reader);
                // Reading stops only at the end of the stream, so each callback must consume
                // exactly one record as its writer produced it. A cut-off last record throws, and
                // then the whole result becomes null.
                while (stream.Position < stream.Length)
                {
                    values.Add(read(rodReader));
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("RodSerializer could not read " + path + ": " + e.Message);
            return null;
        }
        return values;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Stream WithBase(this BinaryReader reader, bool leaveOpen, Stream baseStream)
    {
        // Disposes the reader's current stream unless leaveOpen is set, then returns baseStream as
        // given; the reader is not rebound to it.
        if (!leaveOpen)
        {
            reader.BaseStream.Dispose();
        }
        return baseStream;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] ReadToEnd(this BinaryReader reader)
    {
        Stream stream = reader.BaseStream;
        // Reads every remaining byte; the cast to int caps this at about 2 GB.
        return reader.ReadBytes((int)(stream.Length - stream.Position));
    }
}
