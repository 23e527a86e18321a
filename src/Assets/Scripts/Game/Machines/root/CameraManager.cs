/*
 * Triggers camera shakes through CameraShake and owns a BuildCamera component. The manager
 * GameObject and the BuildCamera are each created on first access if they are absent. Build
 * placement and press feedback use separate amplitude and duration settings.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraManager : MonoBehaviour {
	public static CameraManager _instance;

	public static CameraManager instance {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			// Unity's overloaded null check means a destroyed manager also leads to a fresh
			// GameObject being created.
			if (_instance == null) {
				_instance = new GameObject("CameraManager").AddComponent<CameraManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Shake offsets for a placed build act only on x and y; the duration and count below go with
	/// them.
	/// </summary>
	public Vector3 buildPlacedShakeAmount = new Vector3(0.05f, 0.05f, 0f);
	public float buildPlacedShakeDuration = 0.2f;
	public int buildPlacedShakeCount = 2;
	/// <summary>
	/// Press shakes use these values with a single repetition.
	/// </summary>
	public Vector3 pressShakeAmount = new Vector3(0.02f, 0.02f, 0f);
	public float pressShakeDuration = 0.1f;

	public BuildCamera _buildCamera;

	public BuildCamera buildCamera {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			if (_buildCamera == null) {
				// Attached to the manager's own GameObject the first time it is needed.
				_buildCamera = gameObject.AddComponent<BuildCamera>();
			}
			return _buildCamera;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlayBuildPlacedVfx() {
		// With no CameraShake instance the shake is skipped and nothing else happens.
		if (CameraShake.instance != null) {
			CameraShake.instance.Shake(buildPlacedShakeAmount, buildPlacedShakeDuration, buildPlacedShakeCount);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Press() {
		if (CameraShake.instance != null) {
			// Press is static and reads its tuning through instance, which can create the manager
			// if none exists yet.
			CameraShake.instance.Shake(instance.pressShakeAmount, instance.pressShakeDuration, 1);
		}
	}
}
