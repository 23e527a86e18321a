/*
 * Lazily created singleton that sets the player-in-zone state of each registered zone whose name
 * matches, then calls that zone's enter or exit handler.
 */
using UnityEngine;

public class TriggerZoneManager : MonoBehaviour
{
	public static TriggerZoneManager _instance;
	public static TriggerZoneManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TriggerZoneManager").AddComponent<TriggerZoneManager>();
			}
			return _instance;
		}
	}

	public void ToggleTriggerZone(string zoneName, bool entered)
	{
		foreach (TriggerZoneUpdater.TriggerZoneEntry entry in TriggerZoneUpdater.zones)
		{
			// Entries without a zone are skipped. When several zones share a name, each of them is
			// toggled.
			if (entry.targetZone == null || entry.targetZone.name != zoneName)
				continue;

			// The flag is set before the handler runs, so the handlers see the new state.
			entry.targetZone.playerInZone = entered;
			if (entered)
				entry.targetZone.OnPlayerEnter();
			else
				entry.targetZone.OnPlayerExit();
		}
	}
}
