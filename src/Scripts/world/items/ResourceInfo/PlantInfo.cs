/*
 * Plant resource with a mesh, interaction options and a logistics object; IsPlant checks for this
 * type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlantInfo_", menuName = "Resources/Plant Info")]
public class PlantInfo : ResourceInfo
{
	public GameObject plantMesh;
	public bool interactable;
	public MachineBasedLogisticsObject logisticsObject;
	public string interactButtonPromptOverride;
}
