/// <summary>
/// Five fallback choices: none, overlap or center alone, or both in the two listed orders.
/// </summary>
public enum FallbackApproach
{
	None,
	Overlap,
	Center,
	Overlap_Center,
	Center_Overlap
}
