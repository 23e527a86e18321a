/// <summary>
/// Wraps a plant; Valid is true whenever the plant is non-null.
/// </summary>
public struct PlantReference
{
	public Plant instance;

	public bool Valid
	{
		get
		{
			return instance != null;
		}
	}
}
