using UnityEngine;

/// <summary>
/// This component collects the mesh of every particle system and renders them out a rendertexture mask from a
/// top- down orthographic camera. Used for managing dynamic shadow effects. 
/// </summary>
[ExecuteAlways]
public class DynamicParticleShapeMask : MonoBehaviour
{
    /// <summary>
    /// If part of another camera system, we may need to copy it!
    /// </summary>
    public ParticleSystem[] particleSystems;

    public Camera cam;
    public RenderTexture rt;
    public Texture2D tex;
    public int width;
    public int height;

    public void OnEnable() {
        cam = GetComponent<Camera>();

        // Zero width or height falls back to the screen size at enable time. The size does not
        // follow later screen changes.
        if(width == 0 || height == 0) {
            width = Screen.width;
            height = Screen.height;
        }
        // An assigned render texture is reused as it is. tex is sized from width and height, so
        // CopyTexture needs the assigned texture to match them.
        if(!rt) {
            rt = new RenderTexture(width, height, 0, UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_SNorm);
        }

        cam.targetTexture = rt;
        tex = new Texture2D(width, height, rt.graphicsFormat, 0, UnityEngine.Experimental.Rendering.TextureCreationFlags.IgnoreMipmapLimit);

        cam.Render();

        Graphics.CopyTexture(rt, tex);

        // The global texture is published only in play mode. Under ExecuteAlways the mask is still
        // rendered in the editor.
        if(Application.isPlaying && tex != null) {
            Shader.SetGlobalTexture("particleMask", tex);
        }
    }

    /// <summary>
    /// Renders by hand every frame and copies into the same tex, so the bound global texture stays
    /// current without being bound again.
    /// </summary>
    public void Update() {
        //Render into main render target...
        cam.targetTexture = rt;

        cam.Render();

        //Copy main render target into readable texture...
        Graphics.CopyTexture(rt, tex);
    }
}
