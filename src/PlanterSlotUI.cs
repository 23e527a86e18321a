/// <summary>
/// Slot UI that records a plant key and size; the size defaults to zero.
/// </summary>
public class PlanterSlotUI : ResourceSlotUI
{
	public PlantReference plantReference;

	public string plantKey;

	public float plantSize;

	public void SetPlant(string key, float size = 0f)
	{
		plantKey = key;
		plantSize = size;
	}
}
