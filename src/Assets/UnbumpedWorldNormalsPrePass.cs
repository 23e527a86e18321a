/*
 * Turns the attached camera into a prepass: it renders the scene with a replacement shader into a
 * half-float RenderTexture, which is published to all shaders as _UnbumpedWorldNormalsPrePass.
 * OnDisable undoes each camera change and frees the texture.
 */
using NaughtyAttributes;
using UnityEngine;

[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public class UnbumpedWorldNormalsPrePass : MonoBehaviour
{
    [SerializeField] Shader prePassShader;
    [SerializeField] string replacementTag = "RenderType";
    
    [ReadOnly] [SerializeField] Camera cam;
    
    public RenderTexture prePass;
    
    void OnEnable()
    {
        if (cam == null) 
            cam = GetComponent<Camera>();
        
        cam.SetReplacementShader(prePassShader, replacementTag);
        
        cam.renderingPath = RenderingPath.Forward;
        
        // The texture is sized to the screen at enable time, with a 16-bit depth buffer, so a
        // resize only takes effect after a disable/enable cycle.
        prePass = new RenderTexture(Screen.width, Screen.height, 16);
        prePass.format = RenderTextureFormat.ARGBHalf;
        prePass.Create();
        cam.targetTexture = prePass;
        Shader.SetGlobalTexture("_UnbumpedWorldNormalsPrePass", prePass);
    }
    
    void OnDisable()
    {
        cam.ResetReplacementShader();
        cam.renderingPath = RenderingPath.UsePlayerSettings;
        cam.targetTexture = null;
        
        if (prePass != null)
        {
            prePass.Release();
            // Destroy is only valid in play mode, so edit mode under ExecuteAlways uses
            // DestroyImmediate.
            if (Application.isPlaying)
                Destroy(prePass);
            else
                DestroyImmediate(prePass);
        }
    }
}
