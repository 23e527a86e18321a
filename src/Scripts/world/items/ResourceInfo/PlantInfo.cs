using UnityEngine;

[CreateAssetMenu(fileName = "PlantInfo_", menuName = "Resources/Plant Info")]
public class PlantInfo : ResourceInfo
{
	public GameObject plantMesh;
}
