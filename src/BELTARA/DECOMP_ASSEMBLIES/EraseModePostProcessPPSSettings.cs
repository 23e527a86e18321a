/*
 * Settings for a full-screen effect that the Post Processing Stack runs after its own effects,
 * through the renderer type named in the attribute, with each field feeding one shader input.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(EraseModePostProcessPPSRenderer), PostProcessEvent.AfterStack, "EraseModePostProcess", true)]
public sealed class EraseModePostProcessPPSSettings : PostProcessEffectSettings
{
	[Tooltip("Screen")]
	public TextureParameter _MainTex;

	[Tooltip("Speed")]
	public FloatParameter _Speed;

	[Tooltip("Band Thickness")]
	public FloatParameter _BandThickness;

	[Tooltip("Band Distance")]
	public FloatParameter _BandDistance;

	[Tooltip("Distort Strength")]
	public FloatParameter _DistortStrength;

	[Tooltip("Noise")]
	public TextureParameter _Noise;

	[Tooltip("Color")]
	public ColorParameter _Color;
}
