/// <summary>
/// Plant preference data identified by a string key.
/// </summary>
public class PlantPreferences
{
	public string key;
}
