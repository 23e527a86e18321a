/*
 * A fill-bar meter with a bar image, colours, a flash gradient and danger-flash settings, reached
 * through a static instance. It exposes bar updates, a timed flash driven by a coroutine, and an
 * onStartFlashing callback others can subscribe to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeterUI : MonoBehaviour
{
	/// <summary>
	/// Overwritten by each Awake, so with several meters only the last one to wake stays reachable
	/// here.
	/// </summary>
	public static MeterUI instance;

	public void Awake()
	{
		instance = this;
	}

	#region Inspector Assigned

	[SerializeField] public Image fillBar;
	[SerializeField] public Color barColor;
	[SerializeField] public Gradient flashTransition;

	[SerializeField] public Gradient dangerFlashGradient;
	[SerializeField] public float dangerFlashDuration;
	/// <summary>
	/// The Range attribute limits the Inspector value to between 0 and 1.
	/// </summary>
	[SerializeField, Range( 0.0f, 1.0f ) ] public float dangerFlashThreshold;
	#endregion

	#region Private Fields

	public bool inDanger
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get { return default(bool); }
	}

	public delegate void OnStartFlashing();

	public OnStartFlashing onStartFlashing;

	public bool flashingDanger;
	public float dangerStartTime;

	#endregion

	#region Monobehaviours

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateBar(float newAmount)
	{

	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void FlashBar(float duration)
	{

	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public IEnumerator FlashBarCoroutine(float duration)
	{
		return default(IEnumerator);
	}

	#endregion
}
