/// <summary>
/// Layout style: List is 0, Grid is 1.
/// </summary>
public enum GridStyle
{
	List,
	Grid
}
