/// <summary>
/// Tracks one static state, KBM or UI, shared across the program.
/// </summary>
public static class VirtualMouse
{
    public enum VirtualMouseState
    {
        KBM,
        UI
    }

    public static VirtualMouseState currentState;
}
