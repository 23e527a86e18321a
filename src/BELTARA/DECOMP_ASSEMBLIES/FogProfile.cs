/*
 * Fog settings asset created from the VFX menu: emission curves and color gradients for near and
 * far ground and cloud fog particles, terrain peak and valley colors with an opacity, and four
 * depth fog layer colors plus a final color with start, end and falloff distances.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Fog Profile_", menuName = "VFX/Fog Profile")]
public class FogProfile : ScriptableObject
{
	[Header("Particles")]
	public ParticleSystem.MinMaxCurve nearGroundFogEmission;

	public ParticleSystem.MinMaxGradient nearGroundFogColors;

	[Space(10f)]
	public ParticleSystem.MinMaxCurve farGroundFogEmission;

	public ParticleSystem.MinMaxGradient farGroundFogColors;

	[Space(10f)]
	public ParticleSystem.MinMaxCurve nearCloudFogEmission;

	public ParticleSystem.MinMaxGradient nearCloudFogColors;

	[Space(10f)]
	public ParticleSystem.MinMaxCurve farCloudFogEmission;

	public ParticleSystem.MinMaxGradient farCloudFogColors;

	/// <summary>
	/// The terrain colors allow alpha and HDR values, while the depth fog colors below take HDR but
	/// no alpha.
	/// </summary>
	[Header("Terrain")]
	[ColorUsage(true, true)]
	public Color terrainFogPeakColor;

	[ColorUsage(true, true)]
	public Color terrainFogValleyColor;

	[Range(0f, 1f)]
	public float terrainFogOpacity;

	[Header("Depth Fog")]
	[ColorUsage(false, true)]
	public Color depthFogLayer1Color;

	[ColorUsage(false, true)]
	public Color depthFogLayer2Color;

	[ColorUsage(false, true)]
	public Color depthFogLayer3Color;

	[ColorUsage(false, true)]
	public Color depthFogLayer4Color;

	[ColorUsage(false, true)]
	public Color depthFogFinalColor;

	[Space(10f)]
	public float depthFogStartDistance;

	public float depthFogEndDistance;

	public float depthFogDistanceFalloff;
}
