/*
 * Applies a networked yaw to its transform and records who rotated it last.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineYawRotator : MonoBehaviour
{
	public int yaw;
	public UINotifications.PlayerID lastRotatedBy;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NetworkedRotateMachine(int targetYaw, UINotifications.PlayerID playerId)
	{
		yaw = targetYaw;
		lastRotatedBy = playerId;
		// Euler takes degrees, so 90 is a quarter turn about Y, and the local X and Z rotation are
		// reset to zero.
		transform.localRotation = Quaternion.Euler(0f, targetYaw, 0f);
	}
}
