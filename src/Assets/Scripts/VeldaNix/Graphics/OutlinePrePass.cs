/*
 * Camera component holding the blur shader and material, the pre-pass and blurred render textures,
 * and the last recorded resolution, prevResolution.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class OutlinePrePass : MonoBehaviour
{
	[SerializeField]
	public Shader blurShader;

	[ReadOnly]
	public Camera cam;

	public RenderTexture prePass;

	public RenderTexture blurred;

	public Material blurMaterial;

	public Vector2Int prevResolution;
}
