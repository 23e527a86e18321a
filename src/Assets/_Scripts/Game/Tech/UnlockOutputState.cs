/// <summary>
/// Holds the Activate or Deactivate unlock output state.
/// </summary>
public static class UnlockOutputState
{
	public enum State
	{
		Activate,
		Deactivate
	}
}
