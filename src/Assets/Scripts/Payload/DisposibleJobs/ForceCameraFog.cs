/*
 * Overrides global fog for only this camera, saving the fog setting before it renders and
 * restoring it straight after, including in edit mode.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ForceCameraFog : MonoBehaviour
{
    [SerializeField] public bool enableFog;

    public bool previousFogState;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPreRender() 
    {
        previousFogState = RenderSettings.fog;
        RenderSettings.fog = enableFog;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPostRender() 
    {
        RenderSettings.fog = previousFogState;
    }
}
