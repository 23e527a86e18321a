/*
 * Seed resource naming a PlantInfo and a growth time; IsSeed checks for this type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SeedInfo_", menuName = "Resources/Seed Info")]
public class SeedInfo : ResourceInfo
{
	public PlantInfo plant;
	public float GrowthTime;
}
