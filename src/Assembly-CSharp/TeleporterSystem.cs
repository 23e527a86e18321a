/*
 * A lazily created singleton that moves the player to a given position. It does so only when the
 * target teleporter reference still resolves through TryGet; otherwise the request does nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TeleporterSystem : MonoBehaviour
{
	public static TeleporterSystem _instance;

	public static TeleporterSystem Instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TeleporterSystem").AddComponent<TeleporterSystem>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestPlayerTeleport(MachineInstanceRef<TeleporterPadInstance> target, Vector3 position)
	{
		if (target.TryGet(out _))
		{
			// The move uses the position argument, not any location read from the resolved
			// teleporter.
			Player.instance.fpcontroller.TeleportTo(position);
		}
	}
}
