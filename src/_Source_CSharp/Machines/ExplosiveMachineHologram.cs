/*
 * Adds a mesh transform slot to the standard hologram preview.
 */
using UnityEngine;

public class ExplosiveHologramPreview : HologramPreview
{
	[Header("Explosive Preview")]
	public Transform meshXfm;
}
