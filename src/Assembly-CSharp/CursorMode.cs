/// <summary>
/// A cursor mode with one value; ToggleCursor shows and unlocks the cursor for it.
/// </summary>
public enum CursorMode
{
	ENABLE_CURSOR
}
