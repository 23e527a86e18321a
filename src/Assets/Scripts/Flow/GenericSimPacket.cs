/*
 * Reassembles a message sent in numbered parts. Encode stores each part at its index, resizing the
 * array whenever the total changes. ExtractIntoBuffer appends all slots in order and resets the
 * array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class GenericSimPacket
{
    public static readonly MessageBuilder messageBuilder = new MessageBuilder();

    public class MessageBuilder
    {
        public readonly PartMessageBuilder PartMessage = new PartMessageBuilder();
    }

    public class PartMessageBuilder
    {
        public string[] parts = Array.Empty<string>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearMessage()
        {
            parts = Array.Empty<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Encode(string partialData, int index, int numTotal)
        {
            if (parts.Length != numTotal)
            {
                // Array.Resize keeps the existing parts up to the new length. An index at or
                // beyond numTotal throws.
                Array.Resize(ref parts, numTotal);
            }
            parts[index] = partialData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExtractIntoBuffer(List<string> buffer)
        {
            // Slots that no part has filled yet are added as null.
            buffer.AddRange(parts);
            ClearMessage();
        }
    }
}
