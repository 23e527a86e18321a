using UnityEngine;

public class PlanterSlotUI : MonoBehaviour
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
