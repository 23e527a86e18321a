/*
 * Animation state for one streamed machine: a timer, a state-index offset, a deconstruct test flag
 * and one boxed struct slot. The generic methods read that slot as a copy, overwrite it, or expose
 * it by reference.
 */
using System.Runtime.CompilerServices;

public struct StreamedAnimStateForMachines {
    public float offsetAnimChangeTimer;
    public int globalStateIndexOffset;
    public bool testIsDeconstructing;
    public object streamedVisState;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T GetStreamedVisState<T>() where T : struct {
        return streamedVisState is T state ? state : default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStreamedVisState<T>(ref T state) where T : struct {
        streamedVisState = state;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetStreamedVisStateRef<T>() where T : struct {
        // A missing or other-typed value is swapped for a boxed default T so Unbox always gets a
        // T. Writes through the returned ref change the stored box itself.
        if (!(streamedVisState is T)) {
            streamedVisState = default(T);
        }
        return ref Unsafe.Unbox<T>(streamedVisState);
    }
}
