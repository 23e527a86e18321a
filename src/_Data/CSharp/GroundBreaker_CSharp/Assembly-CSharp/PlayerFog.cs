/*
 * Component gathering fog settings. It references six particle systems for near and far ground and
 * cloud fog, each with an emission curve and color gradient. It also holds noise scales, speeds,
 * distance ranges and parallax for depth fog, plus terrain and four-layer depth-fog colors with
 * start, end and falloff distances. It declares fields only.
 */
using UnityEngine;
public class PlayerFog : MonoBehaviour
{
    public ParticleSystem nearGroundFogSpawnerPS;
    public ParticleSystem nearGroundFogPS;
    public ParticleSystem farGroundFogSpawnerPS;
    public ParticleSystem farGroundFogPS;
    public ParticleSystem nearCloudFogPS;
    public ParticleSystem farCloudFogPS;
    [Header("Global Depth Fog Settings")]
    [Range(0f, 0.2f)]
    public float noiseScale;
    /// <summary>
    /// The 1-to-5 range is only a tooltip hint; nothing clamps the four components.
    /// </summary>
    [Tooltip("Use Values between 1 and 5")]
    public Vector4 noiseScales;
    [Space(10f)]
    public Vector3 noise1Speed;
    public Vector3 noise2Speed;
    public Vector3 noise3Speed;
    public Vector3 noise4Speed;
    [Space(10f)]
    public Vector4 noiseDistanceStarts;
    public Vector4 noiseDistanceEnds;
    public Vector4 noiseParallax;
    /// <summary>
    /// Each emission curve and color gradient below pairs by name with one of the six particle
    /// systems above.
    /// </summary>
    public ParticleSystem.MinMaxCurve nearGroundFogEmission;
    public ParticleSystem.MinMaxGradient nearGroundFogColors;
    public ParticleSystem.MinMaxCurve farGroundFogEmission;
    public ParticleSystem.MinMaxGradient farGroundFogColors;
    public ParticleSystem.MinMaxCurve nearCloudFogEmission;
    public ParticleSystem.MinMaxGradient nearCloudFogColors;
    public ParticleSystem.MinMaxCurve farCloudFogEmission;
    public ParticleSystem.MinMaxGradient farCloudFogColors;
    public Color terrainFogPeakColor;
    public Color terrainFogValleyColor;
    public float terrainFogOpacity;
    public Color depthFogLayer1Color;
    public Color depthFogLayer2Color;
    public Color depthFogLayer3Color;
    public Color depthFogLayer4Color;
    public Color depthFogFinalColor;
    public float depthFogStartDistance;
    public float depthFogEndDistance;
    public float depthFogDistanceFalloff;
}
