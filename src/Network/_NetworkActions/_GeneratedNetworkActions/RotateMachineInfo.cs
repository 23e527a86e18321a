/*
 * Client replay of a rotation: it finds the machine and turns it to targetYaw through its
 * MachineYawRotator, tagged with the sender's notification id.
 */
using Mirror;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class RotateMachineInfo : NetworkActionInfo
{
	public uint machineID;
	public int targetYaw;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		IMachine machineForId = NetworkMapSharedClient.Instance.GetMachineForId(this.machineID);
		if (!machineForId)
		{
			return;
		}
		MachineYawRotator component = machineForId.transform.GetComponent<MachineYawRotator>();
		// The sender is looked up by display name; if no player matches, the machine is not
		// rotated on this client.
		if (NetworkMapSharedClient.Instance.TryGetPlayerForId(base.senderDisplayNameRichText, out var player))
		{
			UINotifications.PlayerID playerId = player.GetPlayerUINotificationId();
			component.NetworkedRotateMachine(this.targetYaw, playerId);
		}
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} to {1} by {2} from {3}", new object[]
		{
			this.actionType,
			this.machineID,
			this.targetYaw,
			this.senderDisplayNameRichText
		});
	}
}
