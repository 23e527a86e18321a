/*
 * Holds an explosive's mesh, pooled explode effects and two sounds. CopyAudio binds rockBurst and
 * explosion to shared sources 1 and 2, and isUiOpen tracks the arming UI that ShowUi sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ExplosiveVisuals : MachineVisuals<ExplosiveInstance, ExplosiveDefinition>
{
	[SerializeField]
	public Transform meshXfm;

	[Header("Vfx")]
	public List<PooledParticleData> explodeFX;

	[Header("Audio")]
	public FMODAudioSource rockBurst;
	public FMODAudioSource explosion;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CopyAudio(ref MachineFMODSource[] audioSources)
	{
		base.CopyAudio(ref audioSources);

		rockBurst.CopyAudioFrom(audioSources[1].fmod);
		explosion.CopyAudioFrom(audioSources[2].fmod);
	}

	public bool isUiOpen;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ShowUi(bool show)
	{
		isUiOpen = show;
	}
}
