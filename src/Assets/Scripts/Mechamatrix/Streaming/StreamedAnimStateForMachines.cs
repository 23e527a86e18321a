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
}
