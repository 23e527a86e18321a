/*
 * Visual component for an inserter, holding scene references, timing values, sound timings, arm
 * sound sources and input/output overlay renderers. CopyAudio runs the base copy first. Then, when
 * the audio array reaches Rotate's index, it loads the extend, retract and rotate arm sources from
 * their slots.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

public class InserterVisuals : MachineVisuals<InserterInstance, InserterDefinition>
{
	[SerializeField]
	public Transform resAnimXfm;

	[SerializeField]
	public int resXfmMatrixIndex;

	[SerializeField]
	public float timeForGiving;

	[SerializeField]
	public float timeForTaking;

	[SerializeField]
	public float fullAnimLength;

	[Space(10f)]
	public InserterInstance.InserterSoundTiming rotateToGiveSoundTiming;

	public InserterInstance.InserterSoundTiming rotateToTakeSoundTiming;

	/// <summary>
	/// FormerlySerializedAs lets data saved under the listed names load into these fields.
	/// </summary>
	[Space(10f)]
	[FormerlySerializedAs("_extendArmSound")]
	[SerializeField]
	public FMODAudioSource extendArmSound;

	[FormerlySerializedAs("_retractArmSound")]
	[SerializeField]
	public FMODAudioSource retractArmSound;

	[FormerlySerializedAs("_rotateArmSound")]
	[SerializeField]
	public FMODAudioSource rotateArmSound;

	[Space(10f)]
	[SerializeField]
	public Renderer directionalOverlayMachineInput;

	[SerializeField]
	public Renderer directionalOverlayMachineOutput;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CopyAudio(ref MachineFMODSource[] audioSources)
	{
		base.CopyAudio(ref audioSources);
		// A shorter array leaves the arm sources untouched.
		if (audioSources.Length <= (int)InserterDefinition.InserterAudioSrcs.Rotate)
		{
			return;
		}
		extendArmSound.CopyAudioFrom(audioSources[(int)InserterDefinition.InserterAudioSrcs.ArmExtend].fmod);
		retractArmSound.CopyAudioFrom(audioSources[(int)InserterDefinition.InserterAudioSrcs.ArmRetract].fmod);
		rotateArmSound.CopyAudioFrom(audioSources[(int)InserterDefinition.InserterAudioSrcs.Rotate].fmod);
	}
}
