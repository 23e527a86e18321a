/*
 * Links an ore deposit to scene particle effects and plays them on demand. At Start it scans every
 * ParticleSystem in the scene except ones on this GameObject. Any system whose custom simulation
 * space is the transform of one of the deposit's particle systems is moved one unit above it,
 * given a start speed from the vein colour's brightness, added to particleSystems, and told to do
 * nothing when it stops. Ping plays the audio source, then starts a coroutine that plays every
 * listed system for duration seconds and then stops and clears them. Start calls Ping only when an
 * audio source is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OreDeposit : MonoBehaviour
{
	[SerializeField] public ResourceInfo _type;
	[SerializeField] public ParticleSystem ps;
	[SerializeField] public List<ParticleSystem> particleSystems;
	[SerializeField] public float duration = 0;
	[SerializeField] public Color resourceVeinColor;
	[System.Obsolete][SerializeField] public AudioSource audioSource;

	public ResourceInfo type
    {
		get { return _type; }
    }

	public void Start()
    {
		foreach (ParticleSystem particleSystem in FindObjectsOfType<ParticleSystem>())
        {
			if (particleSystem.gameObject.GetInstanceID() == gameObject.GetInstanceID())
				continue;

			// Count is read on every pass, so systems appended below are also compared for the
			// rest of this scene system's checks.
			for (int i = 0; i < particleSystems.Count; ++i)
            {
				ParticleSystem oreParticle = particleSystems[i];
				
				ParticleSystem.MainModule main = particleSystem.main;
				if (!main.customSimulationSpace)
					continue;

				if (oreParticle.transform == main.customSimulationSpace)
                {
					if (particleSystem.GetComponent<ParticleSystemMultiplier>() == null)
						particleSystem.gameObject.AddComponent<ParticleSystemMultiplier>();

					particleSystem.transform.position = oreParticle.transform.position + Vector3.up;
					// Only V (brightness) is used. Example: pure red (1,0,0) gives speed 1, and
					// (0.5,0.2,0.1) gives 0.5.
					Color.RGBToHSV(resourceVeinColor, out float H, out float S, out float V);
					particleSystem.gameObject.GetComponent<ParticleSystemMultiplier>().startSpeed = V;
					particleSystems.Add(particleSystem);

					main.stopAction = ParticleSystemStopAction.None;
                }
            }
        }

		if (audioSource != null)
        {
			Ping();
        }
	}

	public void Ping()
    {
		if (audioSource != null)
        {
			audioSource.Play();
        }

		StartCoroutine(PlayParticlesForDuration());
    }

	public IEnumerator PlayParticlesForDuration()
	{
		foreach (var NamedObjectParticles in particleSystems)
		{
			NamedObjectParticles.Play();
		}

		// With duration 0 the systems are stopped right after the wait is first resumed.
		yield return new WaitForSeconds(duration);

		foreach (var NamedObjectParticles in particleSystems)
		{
			NamedObjectParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}

		yield break;
	}
}
