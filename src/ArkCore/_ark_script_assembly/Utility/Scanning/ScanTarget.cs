/*
 * MonoBehaviour scan target implementing IScannable. It holds the pooled particle data for the
 * scan, glint and completion effects, arrays for the running particle systems, a cached bounds
 * size and center, and the databank entry and narrative entry tied to a scan. It also keeps
 * scan-state flags and a start time. Its scanning, completion, discovery and dialogue members are
 * virtual, letting subclasses replace them.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

public class ScanTarget : MonoBehaviour, IScannable {
	[Header("Scan VFX")]
	[EditInPrefabModeOnly] public PooledParticleData completeScanFX;
	[EditInPrefabModeOnly] public PooledParticleData glintFX;
	public PoolableParticleSystem[] activeGlintFX;
	[EditInPrefabModeOnly] public PooledParticleData scanFX;
	public PoolableParticleSystem[] activeScanFX;

	/// <summary>
	/// MaterialPropertyBlock sets per-renderer shader values without creating material copies.
	/// </summary>
	public MaterialPropertyBlock propBlock;
	/// <summary>
	/// NaughtyAttributes ReadOnly shows the value in the inspector but does not allow edits.
	/// </summary>
	[ReadOnly] public Vector3 boundsSize;
	[ReadOnly] public Vector3 boundsCenter;
	
	[Header("Databank System"), EditInPrefabModeOnly]
	public DatabankEntryData onScanDatabankEntry;

	[Header("Dialogue System"), EditInPrefabModeOnly]
	public NarrativeEntryData onScanDialogue;

	public bool wasPlayingScanParticles;
	public float startTime;
	public bool markedForDestruction;
	public bool wasScanning;
	public bool _alreadyScanned;

	public virtual bool alreadyScanned {
    [MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	public bool entryDiscovered {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	public virtual float scanDuration {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual float Scan(bool isScanning) { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasAlreadyBeenScanned() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Bounds GetBounds() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void CompleteScan() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void DiscoverDatabankEntry() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void PlaybackDialogue() {}
}
