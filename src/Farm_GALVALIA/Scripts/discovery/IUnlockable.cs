/// <summary>
/// Contract for objects that report whether they still need unlocking.
/// </summary>
public interface IUnlockable
{
    bool CheckNeedsUnlocking();
}
