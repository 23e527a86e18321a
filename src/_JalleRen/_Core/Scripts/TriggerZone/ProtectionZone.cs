/*
 * Flags the zone for local processing; Start only defers to the base class.
 */
using UnityEngine;

public class ProtectionZone : PlayerTriggerZone
{
	public override bool processLocally => true;

	public override void Start()
	{
		base.Start();
	}
}
