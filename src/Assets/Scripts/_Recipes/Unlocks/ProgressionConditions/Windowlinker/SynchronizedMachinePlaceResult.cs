/// <summary>
/// Outcome of a synchronized machine placement; only the host success value exists.
/// </summary>
public enum SynchronizedMachinePlaceResult
{
    SUCCESS_HOST
}
