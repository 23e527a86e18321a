using System.Runtime.CompilerServices;

/// <summary>
/// Tracks particle setup: Init sets isInitialized and Close clears it, while shouldClose is a
/// separate flag. Because this is a struct, calls change only the variable they are made through,
/// not a copy.
/// </summary>
public struct StreamedParticles {
    public bool shouldClose;
    public bool isInitialized;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init() {
        isInitialized = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close() {
        isInitialized = false;
    }
}
