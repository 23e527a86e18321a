/// <summary>
/// Plant with preferences and a final size, which GetFinalSize returns.
/// </summary>
public class Plant
{
	public PlantPreferences preferences;

	public float finalSize;

	public float GetFinalSize()
	{
		return finalSize;
	}
}
