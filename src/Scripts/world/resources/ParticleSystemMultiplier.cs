using UnityEngine;

/// <summary>
/// Component holding a single start speed value.
/// </summary>
public class ParticleSystemMultiplier : MonoBehaviour
{
	public float startSpeed;
}
