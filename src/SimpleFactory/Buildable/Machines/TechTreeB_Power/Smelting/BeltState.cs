/// <summary>
/// Belt position kinds: Start, Middle or End.
/// </summary>
public enum BeltState
{
    Start,
    Middle,
    End
}
