/// <summary>
/// Slice directions on a face plane, with None at -1 so Up starts at 0.
/// </summary>
public enum FacePlaneSliceDirection
{
	None = -1,
	Up,
	Right,
	Down,
	Left,
	Center
}
