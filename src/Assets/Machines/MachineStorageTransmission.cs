/*
 * Accumulates resource stacks per destination in a shared static buffer. The first call for a
 * destination creates its list, later calls append to it, and stacks with a count of zero or less
 * are dropped. The code here does not empty the buffer.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public static class MachineStorageTransmission {
    public enum TransmissionDestination {
        MOO_PORTAL
    }

    public static Dictionary<TransmissionDestination, List<ResourceStack>> bufferedStacks = new Dictionary<TransmissionDestination, List<ResourceStack>>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void BufferResourceStacks(IEnumerable<ResourceStack> stacks, TransmissionDestination destination) {
        // Creates the destination's list on first use so the append loop always has a target.
        if (!bufferedStacks.TryGetValue(destination, out var buffer)) {
            buffer = new List<ResourceStack>();
            bufferedStacks[destination] = buffer;
        }
        foreach (ResourceStack stack in stacks) {
            if (stack.count > 0) {
                buffer.Add(stack);
            }
        }
    }
}
