/*
 * Measures how fast its GameObject moves, sampling the position once per frame in LateUpdate,
 * after the regular updates have run.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BuildCamera : MonoBehaviour {
	public Vector3 _lastPosition;
	public float _speed;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LateUpdate() {
		Vector3 position = transform.position;
		// Speed is in units per second; a zero deltaTime gives 0 instead of dividing by zero.
		_speed = Time.deltaTime > 0f ? (position - _lastPosition).magnitude / Time.deltaTime : 0f;
		_lastPosition = position;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Speed() {
		return _speed;
	}
}
