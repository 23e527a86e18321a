/// <summary>
/// A resource info that adds a maximum count.
/// </summary>
public class FuelInfo : ResourceInfo
{
	public int maxCount;
}
