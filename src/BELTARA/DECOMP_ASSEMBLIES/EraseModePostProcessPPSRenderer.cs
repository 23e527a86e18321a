/*
 * Pairs the erase-mode post-process settings with a renderer type for the post-processing stack.
 */
using UnityEngine.Rendering.PostProcessing;

public sealed class EraseModePostProcessPPSRenderer : PostProcessEffectRenderer<EraseModePostProcessPPSSettings>
{
}
