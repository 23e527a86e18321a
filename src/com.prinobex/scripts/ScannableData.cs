/*
 * ScriptableObject holding the shared scan setup for one kind of streamed prop; per-instance state
 * lives in scanProgresses, keyed by PropStreaming.InstanceLookup, not on the asset. Scan adds
 * elapsed time for an instance while scanning is active. IsAlreadyScanned reads that progress back
 * and asks the streaming instance set whether the instance is discovered. CompleteScan requests
 * the databank unlock from the server.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "Scannable Data_", menuName = "Prop Data/Scannable Data")]
public class ScannableData : ScriptableObject {
	[ReadOnly] public float scanDuration;
	[ReadOnly] public List<ScannableMesh> scannableMeshes;

	[ReadOnly] public PooledParticleData completeScanFX;
	[ReadOnly] public PooledParticleData glintFX;
	[ReadOnly] public PoolableParticleSystem[] activeGlintFX;
	[ReadOnly] public PooledParticleData scanFX;
	[ReadOnly] public PoolableParticleSystem[] activeScanFX;

	[ReadOnly, Tooltip("If true, scanning this object once prevents scanning for all other instances of this object")]
	public bool scanGlobally;

	public MaterialPropertyBlock propBlock;
	[ReadOnly] public Vector3 boundsSize;
	[ReadOnly] public Vector3 boundsCenter;


	[Header("Databank System")] [ReadOnly]
	public DatabankEntryData onScanDatabankEntry;

	[ReadOnly] public ThresholdDatabankEntry[] thresholdDatabankEntries;

	[Header("Dialogue System")] [ReadOnly]
	public NarrativeEntryData onScanDialogue;

	[Header("Quest System")] [ReadOnly, QuestMarker]
	public string questMarker;

	[Space(10), ReadOnly] public bool isRecipeFragment;
	[ReadOnly] public VariationIndex variationIndex;
	[ReadOnly] public Unlock unlock;
	[ReadOnly] public List<FragmentReward> altRewards;
	[ReadOnly] public bool destroyOnScan;

	public int[] shaderIDs;

	/// <summary>
	/// Seconds of scanning per instance; a missing key reads as 0 through TryGetValue. Unity does
	/// not serialize Dictionary fields, and the asset is shared, so this is runtime state common to
	/// every user of the asset.
	/// </summary>
	public Dictionary<PropStreaming.InstanceLookup, float> scanProgresses = new Dictionary<PropStreaming.InstanceLookup, float>();

	public bool entryDiscovered {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsAlreadyScanned(PropStreaming.InstanceLookup lookup) { return false; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetScanDuration() { return unlock != null ? unlock.scanDuration : scanDuration; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsAlreadyScanned(PropStreaming.InstanceLookup lookup, out float scanProgress) {
		scanProgresses.TryGetValue(lookup, out scanProgress);
		return lookup.IsInstanceDiscovered(StreamableAssets.Instance.scannableInstances);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Scan(PropStreaming.InstanceLookup lookup, bool isScanning, ref bool wasScanning) {
		if (!isScanning)
			return;
		scanProgresses.TryGetValue(lookup, out float scanProgress);
		scanProgresses[lookup] = scanProgress + Time.deltaTime;
		wasScanning = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CompleteScan(PropStreaming.InstanceLookup lookup) { DiscoverDatabankEntry(); }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Bounds GetBounds(in PropStreaming.SpawnData spawnData) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetScanEffect(PropStreaming.InstanceLookup lookup, bool isOn) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DiscoverDatabankEntry() {
		if (onScanDatabankEntry != null)
			GeneralSimManager.instance.SendMessageToServerFromClient(new UnlockDatabankEntryAction { actionType = NetworkAction.NetworkActionType.Databank, info = new UnlockDatabankEntryInfo { databankEntryID = SaveState.GetIdForDatabankEntry(onScanDatabankEntry) } });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlaybackDialogue(string instigatingPlayer) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Register(in PropStreaming.InstanceLookup lookup) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Deregister(in PropStreaming.InstanceLookup lookup) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TriggerQuest() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static HashSet<PropStreaming.InstanceLookup> FindFragmentsWithinRadius(Vector3 pos, float radius,
		bool onlyUndetected = false) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkAsDetected(in PropStreaming.InstanceLookup lookup) {}

	[Serializable]
	public struct ScannableMesh {
		public Matrix4x4 matrix;
		public Mesh mesh;
		public Material mat;
		public int submeshIndex;
	}

	[Serializable]
	public struct ThresholdDatabankEntry {
		public int scanNumber;
		public DatabankEntryData databankEntry;
	}
}
