/// <summary>
/// Exposes a struct instance by reference, so callers can change it in place.
/// </summary>
public interface IConveyerSetter<T> where T : struct
{
    ref T conveyorInstance { get; }
}
