/*
 * Rebuilds the scene's prop objects for a level. It replaces any previous root and clears the
 * scannable instances. It rebinds each scannable prop's unlock and databank entry to the game
 * definitions, then creates one Frobbable object per spawn entry under a new root.
 */
using UnityEngine;

namespace PropStreaming
{
	public static class PropStreamer
	{
		public static GameObject placedProps;

		public static void PlaceLevelProps(LevelDefinition level)
		{
			if (placedProps != null)
			{
				// Destroy takes effect at the end of the frame, so the old root briefly coexists
				// with the new one.
				Object.Destroy(placedProps);
			}
			placedProps = new GameObject("Props");
			StreamableAssets.Instance.scannableInstances.Clear();
			int index = 0;
			foreach (StreamableData data in level.props)
			{
				if (data.isScannable)
				{
					ScannableData scannable = data.scannableData;
					// Scan progress starts empty each time the level is placed.
					scannable.scanProgresses.Clear();
					// Replaces the level's unlock reference with the GameDefines unlock looked up
					// by its uniqueId.
					scannable.unlock = GameDefines.instance.unlocks[scannable.unlock.uniqueId];
					if (scannable.onScanDatabankEntry != null)
					{
						// Find yields null when no databank entry has a matching uniqueId.
						scannable.onScanDatabankEntry = GameDefines.instance.databankEntries.Find(entry => entry.uniqueId == scannable.onScanDatabankEntry.uniqueId);
					}
				}
				foreach (SpawnDataCollection collection in data.spawnDataCollections)
				{
					foreach (SpawnData spawnData in collection.data)
					{
						Frobbable frobbable = new GameObject(data.displayName).AddComponent<Frobbable>();
						frobbable.transform.SetParent(placedProps.transform);
						frobbable.transform.position = spawnData.position;
						frobbable.streamData = data;
						// Pre-increment numbers lookups from 1 in spawn order across all props, so
						// the third spawn gets index 3.
						frobbable.lookup = new InstanceLookup { index = ++index };
					}
				}
			}
		}
	}
}
