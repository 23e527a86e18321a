/*
 * Lazily created client-side registry that maps network ids to machines and string ids to
 * networked players. Machines add and remove themselves when enabled and disabled. Lookups return
 * null or false instead of throwing when nothing matches. Players can also be found by connection,
 * and remote players can be moved to the host's position.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class NetworkMapSharedClient : MonoBehaviour
{
	public static NetworkMapSharedClient _instance;

	public Dictionary<uint, IMachine> machines = new Dictionary<uint, IMachine>();
	public Dictionary<string, NetworkedPlayer> players = new Dictionary<string, NetworkedPlayer>();

	public static NetworkMapSharedClient Instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("NetworkMapSharedClient").AddComponent<NetworkMapSharedClient>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IMachine GetMachineForId(uint id)
	{
		// TryGetValue leaves machine null for an unknown id, so a miss returns null.
		machines.TryGetValue(id, out var machine);
		return machine;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetMachineForId<T>(uint id, out T machine) where T : class
	{
		// The cast uses as, so false covers both a missing id and a machine of another type.
		machine = GetMachineForId(id) as T;
		return machine != null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetPlayerForId(string id, out NetworkedPlayer player)
	{
		player = null;
		// A null id is rejected first because a Dictionary lookup throws on a null key; a null
		// player stored under the id also gives false.
		return id != null && players.TryGetValue(id, out player) && player != null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public NetworkedPlayer GetPlayerForConnection(NetworkConnectionToClient connection)
	{
		TryGetPlayerForConnection(connection, out var player);
		return player;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryGetPlayerForConnection(NetworkConnectionToClient connection, out NetworkedPlayer player)
	{
		// Scans every player in turn, and the first one holding this connection is returned.
		foreach (var candidate in players.Values)
		{
			if (candidate != null && candidate.connection == connection)
			{
				player = candidate;
				return true;
			}
		}
		player = null;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MoveRemotePlayersToHost()
	{
		Vector3 hostPosition = Player.instance.transform.position;
		foreach (var player in players.Values)
		{
			// Skips null entries and the local networked player, and moves every other player to
			// the host's position.
			if (player != null && player != Player.instance.networkedPlayer)
			{
				player.transform.position = hostPosition;
			}
		}
	}
}
