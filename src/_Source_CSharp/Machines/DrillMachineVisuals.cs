/*
 * Drives a drill's stretching shaft and its audio cue. StaticUpdateStretchValue scales the stretch
 * transform's y by the instance's stretchAmount and moves the offset transform by the definition's
 * base drill length times that same amount. UpdateStretchValue, run from the context menu, resets
 * both transforms to their base values. ShouldAudioPlay returns true once for each change in the
 * drill's on flag or status and remembers the last pair it saw.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class DrillVisuals : MachineVisuals<DrillInstance, DrillDefinition>
{
	[SerializeField]
	public Transform stretchXfm;
	[SerializeField]
	public Transform offsetXfm;
	[SerializeField]
	public int stretchXfmIndex;
	[SerializeField]
	public int offsetXfmIndex;

	[SerializeField]
	public Vector3 baseOffset;
	[SerializeField]
	public float baseScale;
	[SerializeField, Min(0.000000001f)]
	public float scaleMultiplier;

	[Header("Audio")]
	[SerializeField]
	public FMODAudioSource miningOre;

	public bool wasOn = false;
	public MachineStatus prevMachineStatus;
	public MachineStatus newStatus;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldAudioPlay()
	{
		StreamedMachineData<DrillInstance, DrillDefinition> streamData = preRenderData;

		if (!streamData.myInstRef.IsValid())
			return false;

		ref DrillInstance inst = ref streamData.myInstRef.Get();

		newStatus = inst.commonInfo.status;

		// After the first change, later calls with the same on flag and status return false.
		if (wasOn != inst.isOn || newStatus != prevMachineStatus)
		{
			wasOn = inst.isOn;
			prevMachineStatus = newStatus;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reads newStatus as last set by ShouldAudioPlay.
	/// </summary>
	public bool isDiggingOre { [MethodImpl(MethodImplOptions.NoInlining)] get { return newStatus == MachineStatus.DepletedOfOre || newStatus == MachineStatus.OutputFull || newStatus == MachineStatus.Mining || newStatus == MachineStatus.Automated; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	[ContextMenu(nameof(UpdateStretchValue))]
	public void UpdateStretchValue()
	{
		stretchXfm.localScale = new Vector3(baseScale, baseScale, baseScale);
		offsetXfm.localPosition = baseOffset;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void StaticUpdateStretchValue(ref StreamedMachineData<DrillInstance, DrillDefinition> streamedData, ref DrillInstance inst)
	{ 
		var drillVisuals = (DrillVisuals)streamedData.machineVisuals;
		drillVisuals.stretchXfm.localScale = new Vector3(drillVisuals.baseScale, inst.stretchAmount, drillVisuals.baseScale);
		// With a base drill length of 2 and stretchAmount 1.5, the offset moves 3 units along
		// local y from baseOffset.
		drillVisuals.offsetXfm.localPosition = drillVisuals.baseOffset + new Vector3(0, streamedData.type.base_drill_length * inst.stretchAmount, 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CopyAudio(ref MachineFMODSource[] audioSources)
	{
		base.CopyAudio(ref audioSources);

		// The mining sound copies the first shared audio source.
		miningOre.CopyAudioFrom(audioSources[0].fmod);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void HandleCleanup()
	{ }
}
