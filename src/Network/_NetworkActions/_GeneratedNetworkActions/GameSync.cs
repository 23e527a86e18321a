/*
 * Lazily created singleton that, on a sync from the host, flags every known networked player for
 * an inventory refresh.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class GameSync : MonoBehaviour
{
	public static GameSync _instance;

	public static GameSync Instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GameSync").AddComponent<GameSync>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DoSyncFromHost(bool refreshInventories)
	{
		foreach (NetworkedPlayer player in NetworkMapSharedClient.Instance.players.Values)
		{
			// With refreshInventories false the loop changes nothing; null entries in players are
			// skipped.
			if (player != null && refreshInventories)
			{
				player.flagForInvRefresh = true;
			}
		}
	}
}
