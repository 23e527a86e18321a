using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public class PoolableDefaultBuildEffect : PoolableBuildEffect
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PoolableDefaultBuildEffect()
	{
	}

	public bool killedCubeParticles;

	public bool playedComplete;

	public bool turnedOffComplete;

	public bool playedDrop;

	public bool triggeredScreenshake;

	public bool useParticles;
}
