/*
 * Hologram preview for axle placement: SetConnectorLength stretches one connector along local Z
 * and shows it, while HideConnectors hides every connector.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;

public class AxleConnectorHologramPreview : HologramPreview
{
	[Header("Port Connections")]
	public GameObject[] axleConnectors;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetConnectorLength(int index, int length)
	{
		axleConnectors[index].transform.localScale = new Vector3(1, 1, length);
		axleConnectors[index].gameObject.SetActive(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HideConnectors()
	{
		for (int i = 0; i < axleConnectors.Length; i++)
		{
			axleConnectors[i].gameObject.SetActive(false);
		}
	}
}
