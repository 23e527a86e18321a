/*
 * Keeps a static registry of trigger zones and, on each Update call, tests player positions
 * against each zone's stored box. Locally processed zones sit at the front of the list and only
 * get playerInZone set from the local player. The other zones act on transitions, requiring both
 * players or either player inside. On a change they notify TriggerZoneManager, set playerInZone
 * and call the zone's enter or exit hook. Update needs Player.instance, and for non-local zones
 * also Player.otherPlayer, to be set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerZoneUpdater
{
	// Trigger zone values
	public const int DefaultZoneCapacity = 512;
	public static List<TriggerZoneEntry> zones = new List<TriggerZoneEntry>(DefaultZoneCapacity);
	/// <summary>
	/// A struct, so Update edits a copy and must write it back into the list, or the triggering
	/// flag is lost.
	/// </summary>
	public struct TriggerZoneEntry
	{
		public TriggerZone targetZone;
		/// <summary>
		/// Bounds are copied at registration, so a zone moved later keeps its old box here.
		/// </summary>
		public Vector3 minCoord;
		public Vector3 maxCoord;
		public bool requireAllPlayers;
		public bool triggering;
		public bool processLocally;
	}

	/// <summary>
	/// Nothing prevents a zone from being registered twice; UnregisterTriggerZone removes every
	/// entry for it.
	/// </summary>
	public static void RegisterTriggerZone(TriggerZone zone)
	{
		if (zone == null) { return; }

		if (zone.processLocally)
		{
			zones.Insert(0, new TriggerZoneEntry()
			{
				targetZone = zone,
				minCoord = zone.minCoord,
				maxCoord = zone.maxCoord,
				requireAllPlayers = zone.requireAllPlayers,
				processLocally = zone.processLocally,
			});
			return;
		}

		zones.Add(new TriggerZoneEntry()
		{
			targetZone = zone,
			minCoord = zone.minCoord,
			maxCoord = zone.maxCoord,
			requireAllPlayers = zone.requireAllPlayers,
			processLocally = zone.processLocally,
		}); ;
	}

	public static void UnregisterTriggerZone(TriggerZone zone)
	{
		if (zone == null) { return; }

		zones.RemoveAll(entry => entry.targetZone == zone);
	}

	public static void Update()
	{
		for (int zoneIndex = 0; zoneIndex < zones.Count; ++zoneIndex)
		{
			TriggerZoneEntry entry = zones[zoneIndex];

			if (entry.processLocally)
			{
				entry.targetZone.playerInZone = PlayerWithinBounds(Player.instance.transform.position, entry.minCoord, entry.maxCoord);
				continue;
			}

			// requireAllPlayers is read from the zone itself, not from the copy stored in the
			// entry.
			if (entry.targetZone.requireAllPlayers)
			{
				if (PlayerWithinBounds(Player.instance.transform.position, entry.minCoord, entry.maxCoord)
					&& PlayerWithinBounds(Player.otherPlayer.transform.position, entry.minCoord, entry.maxCoord))
				{
					if (entry.triggering == true)
					{
						continue;
					}

					TriggerZoneManager.instance.ToggleTriggerZone(entry.targetZone.name, true);
					entry.triggering = true;
					zones[zoneIndex] = entry;
					entry.targetZone.playerInZone = true;
					entry.targetZone.OnPlayerEnter();
				}
				else
				{
					if (entry.triggering == false)
					{
						continue;
					}

					TriggerZoneManager.instance.ToggleTriggerZone(entry.targetZone.name, false);
					entry.triggering = false;
					zones[zoneIndex] = entry;
					entry.targetZone.playerInZone = false;
					entry.targetZone.OnPlayerExit();
				}
			}
			else
			{
				if (PlayerWithinBounds(Player.instance.transform.position, entry.minCoord, entry.maxCoord)
					|| PlayerWithinBounds(Player.otherPlayer.transform.position, entry.minCoord, entry.maxCoord))
				{
					if (entry.triggering == true)
					{
						continue;
					}

					TriggerZoneManager.instance.ToggleTriggerZone(entry.targetZone.name, true);
					entry.triggering = true;
					zones[zoneIndex] = entry;
					entry.targetZone.playerInZone = true;
					entry.targetZone.OnPlayerEnter();
				}
				else
				{
					if (entry.triggering == false)
					{
						continue;
					}

					TriggerZoneManager.instance.ToggleTriggerZone(entry.targetZone.name, false);
					entry.triggering = false;
					zones[zoneIndex] = entry;
					entry.targetZone.playerInZone = false;
					entry.targetZone.OnPlayerExit();
				}
			}
		}
	}

	/// <summary>
	/// Inclusive on every axis: with a max x of 4, a player at x 4 is inside and a player at x 4.2
	/// is outside.
	/// </summary>
	public static bool PlayerWithinBounds(Vector3 playerPosition, Vector3 minCoord, Vector3 maxCoord)
	{
		return playerPosition.x >= minCoord.x && playerPosition.x <= maxCoord.x && playerPosition.y >= minCoord.y && playerPosition.y <= maxCoord.y && playerPosition.z >= minCoord.z && playerPosition.z <= maxCoord.z;
	}
}
