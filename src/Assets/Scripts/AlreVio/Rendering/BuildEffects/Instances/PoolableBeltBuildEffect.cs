using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public class PoolableBeltBuildEffect : PoolableBuildEffect
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PoolableBeltBuildEffect()
	{
	}

	public bool startedCubeParticles;

	public bool killedCubeParticles;

	public bool turnedOffCubeParticles;

	public bool startedBuildPlaneParticles;

	public bool killedBuildPlaneParticles;

	public bool turnedOffBuildPlaneParticles;

	public bool playedComplete;

	public bool turnedOffCompleteParticles;

	public bool playedDrop;

	public bool triggeredScreenshake;

	public bool buildBackwards;

	public float startProgress;

	public float endProgress;

	public MachineInstanceRef<ConveyorInstance> instRef;
}
