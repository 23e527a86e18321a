/*
 * Singleton that applies tech-tree remote calls to TechTreeState: marking an unlock researched,
 * unlocking tech, or deactivating tech, each by id. Every call returns at once on the host, so
 * only non-host peers apply the change. It is created on first access or registered by Awake.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MessagingManager : MonoBehaviour
{
	public static MessagingManager _instance;

	public static MessagingManager instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MessagingManager").AddComponent<MessagingManager>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_instance = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RpcTechUpdated(int unlockId)
	{
		if (NetworkConnector.IsHost)
			return;

		TechTreeState.instance.MarkUnlockResearched(GameDefines.instance.unlocks[unlockId]);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RpcUnlockTech(int unlockId)
	{
		if (NetworkConnector.IsHost)
			return;

		TechTreeState.instance.UnlockTech(unlockId, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RpcDeactivateTech(int unlockId)
	{
		if (NetworkConnector.IsHost)
			return;

		TechTreeState.instance.DeactivateTech(unlockId);
	}
}
