using UnityEngine;

public class ProtectionZone : PlayerTriggerZone
{
	public override void Start()
	{
		processLocally = true;

		base.Start();
	}
}
