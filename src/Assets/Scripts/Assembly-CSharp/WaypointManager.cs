/*
 * Keeps the compass waypoints for placed beacons and for quests in two dictionaries, keyed by
 * beacon reference and by quest. Each entry holds null until a waypoint is attached, and removing
 * an entry also removes its compass waypoint when one exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class WaypointManager
{
	/// <summary>
	/// Resolved through the local WorldInteractionController on every access rather than stored.
	/// </summary>
	public static WaypointManager instance {
		get {
			return WorldInteractionController.localController.waypointManager;
		}
	}

	/// <summary>
	/// A duplicate add is ignored and keeps any waypoint already attached.
	/// </summary>
	public void OnAddBeacon(MachineInstanceRef<BeaconInstance> inst)
	{
		if (this.beaconWaypoints.ContainsKey(inst))
		{
			return;
		}
		this.beaconWaypoints.Add(inst, null);
	}

	public void OnRemoveBeacon(MachineInstanceRef<BeaconInstance> inst)
	{
		CompassWaypoint compassWaypoint;
		if (!this.beaconWaypoints.TryGetValue(inst, out compassWaypoint))
		{
			return;
		}
		this.beaconWaypoints.Remove(inst);
		if (!compassWaypoint)
		{
			return;
		}
		CompassUI.RemoveWaypoint(compassWaypoint.waypointId, true);
	}

	/// <summary>
	/// Replaces any earlier entry for the quest and removes its old waypoint, so each quest has at
	/// most one entry.
	/// </summary>
	public void OnAddQuestBeacon(Vector3 pos, QuestData quest)
	{
		this.OnRemoveQuestBeacon(quest);
		this.questWaypoints.Add(quest, null);
	}

	public void OnRemoveQuestBeacon(QuestData quest)
	{
		if (this.questWaypoints.ContainsKey(quest))
		{
			CompassWaypoint compassWaypoint;
			if (!this.questWaypoints.TryGetValue(quest, out compassWaypoint))
			{
				return;
			}
			this.questWaypoints.Remove(quest);
			if (compassWaypoint)
			{
				CompassUI.RemoveWaypoint(compassWaypoint.waypointId, true);
			}
		}
	}

	[Header("Beacons")]
	public Sprite questIcon;
	public Dictionary<MachineInstanceRef<BeaconInstance>, CompassWaypoint> beaconWaypoints = new Dictionary<MachineInstanceRef<BeaconInstance>, CompassWaypoint>();
	public Dictionary<QuestData, CompassWaypoint> questWaypoints = new Dictionary<QuestData, CompassWaypoint>();
	[Header("Resource Veins")]
	public float resourcePingDuration = 4f;
}
