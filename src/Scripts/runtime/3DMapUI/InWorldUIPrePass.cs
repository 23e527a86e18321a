/*
 * Switches the attached camera into an offscreen pass and back. OnEnable saves the camera clear
 * flags and the global DepthNormals shader settings. It then renders through prePassShader, picked
 * by replacementTag, into a temporary half-float RGBA texture cleared to transparent black, with
 * forward rendering and no occlusion culling. OnDisable restores the saved values and releases the
 * texture. cam must be assigned before enabling.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;

// This script renders the opacity mask for the current set of UI elements. It is used to correctly draw fog and other world effects on the UI
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class InWorldUIPrePass : MonoBehaviour
{
    [SerializeField]
    public Shader prePassShader = null;
    [SerializeField]
    public string replacementTag = null;

    [ReadOnly]
	[SerializeField]
    public Camera cam = null;

    public RenderTexture prePass = null;

	private CameraClearFlags prevClearFlags;
	private BuiltinShaderMode prevDepthNormalsMode;
	private Shader prevDepthNormalsShader;

	public void OnEnable()
	{
        // The texture matches the camera's pixel size at enable time.
        prePass = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight, 0, RenderTextureFormat.ARGBHalf);
		prevClearFlags = cam.clearFlags;
		cam.clearFlags = CameraClearFlags.Color;
		cam.backgroundColor = new Color(0, 0, 0, 0);
		cam.renderingPath = RenderingPath.Forward;
		cam.SetReplacementShader(prePassShader, replacementTag);
		cam.targetTexture = prePass;
		cam.useOcclusionCulling = false;
		prevDepthNormalsMode = GraphicsSettings.GetShaderMode(BuiltinShaderType.DepthNormals);
		prevDepthNormalsShader = GraphicsSettings.GetCustomShader(BuiltinShaderType.DepthNormals);
		// This changes GraphicsSettings globally, not only for this camera.
		GraphicsSettings.SetShaderMode(BuiltinShaderType.DepthNormals, BuiltinShaderMode.UseCustom);
		GraphicsSettings.SetCustomShader(BuiltinShaderType.DepthNormals, prePassShader);
	}

	public void OnDisable()
	{
		cam.ResetReplacementShader();
        cam.targetTexture = null;
        cam.backgroundColor = new Color(0, 0, 0, 0);
		cam.clearFlags = prevClearFlags;
		GraphicsSettings.SetCustomShader(BuiltinShaderType.DepthNormals, prevDepthNormalsShader);
		GraphicsSettings.SetShaderMode(BuiltinShaderType.DepthNormals, prevDepthNormalsMode);
		RenderTexture.ReleaseTemporary(prePass);
		prePass = null;
	}
}
