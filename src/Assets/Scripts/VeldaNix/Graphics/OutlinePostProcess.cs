/*
 * Camera component holding the outline intensity from 0 to 10, the post-process shader and
 * material, its OutlinePrePass, and the outlined machine instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class OutlinePostProcess : MonoBehaviour
{
	[Range(0f, 10f)]
	[SerializeField]
	public float intensity;

	[SerializeField]
	public Shader postProcessShader;

	public OutlinePrePass prePass;

	public Material postProcessMaterial;

	public IStreamedMachineInstance _outlinedInstance;
}
