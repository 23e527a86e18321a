/// <summary>
/// Holds one constant: the average duration of a grow step.
/// </summary>
public static class GardenPlotInfo
{
	public const float GROW_STEP_AVERAGE_DURATION = 120f;
}
