/*
 * Drives a fill by X scale. Setting normalizedScale clamps the value to 0..1, stores it, and
 * writes it to the local X scale while keeping Y and Z. For example, 1.4 stores and applies 1.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UITransformFiller : MonoBehaviour
{
	public float _normalizedScale;

	public float normalizedScale
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _normalizedScale;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_normalizedScale = Mathf.Clamp01(value);
			Vector3 scale = transform.localScale;
			scale.x = _normalizedScale;
			transform.localScale = scale;
		}
	}
}
