/*
 * Finds ResourceExtraction components within a fixed radius of a point by scanning every active
 * instance in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MiningController
{
	public const float VEIN_SEARCH_RADIUS = 10f;

	public static void GetResourceVeinsSurrounding(Vector3 position, out ResourceExtraction[] veins)
	{
		List<ResourceExtraction> found = new List<ResourceExtraction>();
		foreach (ResourceExtraction vein in Object.FindObjectsOfType<ResourceExtraction>())
		{
			// The test is inclusive, so a vein exactly 10 units away is returned.
			if (Vector3.Distance(vein.transform.position, position) <= VEIN_SEARCH_RADIUS)
			{
				found.Add(vein);
			}
		}
		veins = found.ToArray();
	}
}
