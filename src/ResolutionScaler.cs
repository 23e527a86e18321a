/*
 * Routes a camera's frame through an extra render texture whose size is the screen size times
 * scale. Start, when no texture is assigned yet, goes through the other cameras, creates the
 * texture and subscribes to the options event so the texture is rebuilt when the scale changes.
 * OnDestroy unsubscribes.
 */
using UnityEngine;

public partial class ResolutionScaler : MonoBehaviour {
	public RenderTexture targetTexture;
	public float scale = 1f;

	public Camera[] riggedCameras;
	public Camera myCam;

	public float nextAllowedUpdateTime;

	public void Awake () {
		myCam = GetComponent<Camera>();
	}

	public void Start () {
		if (targetTexture == null) {
			RigCameras();
			OnResolutionScaleChanged();
			OptionsManager.onResolutionScaleChanged += OnResolutionScaleChanged;
		}
	}

	public void OnDestroy () {
		OptionsManager.onResolutionScaleChanged -= OnResolutionScaleChanged;
	}

	/// <summary>
	/// Calls UnrigCameras first, then refills riggedCameras from Camera.GetAllCameras using an
	/// array sized to Camera.allCamerasCount.
	/// </summary>
	public void RigCameras () {
		UnrigCameras();
		if (myCam == null) myCam = GetComponent<Camera>();
		if (myCam != null) {
			riggedCameras = new Camera[Camera.allCamerasCount];
			Camera.GetAllCameras(riggedCameras);

			foreach (var item in riggedCameras) {
				var volumes = item.GetComponents<ResolutionScaler>();

				for (int i = 0; i < volumes.Length; ++i) {
					if (volumes[i] == null) continue;
					if (volumes[i] == this) break;

					volumes[i] = (ResolutionScaler)item.gameObject.AddComponent(myCam.GetType());
				}

			}
		}
	}

	public void UnrigCameras () {
		if (riggedCameras != null) {
			foreach (var item in riggedCameras) {
				var volumes = item.GetComponents<ResolutionScaler>();

				for (int i = 0; i < volumes.Length; ++i) {
					if (volumes[i] != null) continue;
					if (volumes[i] == this) continue;

					Destroy(volumes[i]);
				};
			}
		}
	}

	public void OnResolutionScaleChanged () {
		if (targetTexture != null) targetTexture.Release();
		// At 1920x1080 with a scale of 0.5, the texture is 960x540. Max(1) keeps each side at
		// least one pixel at very small scales, and the previous texture is released first.
		targetTexture = new RenderTexture(Mathf.Max(1, Mathf.RoundToInt(Screen.width * scale)), Mathf.Max(1, Mathf.RoundToInt(Screen.height * scale)), 24);
	}

	public void Update () {
    }

	public void OnRenderImage (RenderTexture src, RenderTexture dest) {
		// Copies the frame into targetTexture and then out to dest, so the final image passes
		// through the scaled resolution.
		Graphics.Blit(src, targetTexture);
		Graphics.Blit(targetTexture, dest);
	}
}
