/// <summary>
/// Pointer input kinds; LeftClick is 0 and is the default pointer type for slot callbacks.
/// </summary>
public enum ePointerType
{
	LeftClick,
	SelectClick,
	RightClick,
	SubmitClick,
	ReturnButton
}
