/*
 * Asset holding two designer-set point light colors for the build hologram, one default and one
 * for an invalid placement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Build System Data", menuName = "Defines/Build System Defines", order = 1)]
public class BuildSystemDefines : ScriptableObject
{
	[Header("Build Hologram Point Light Colors")]
	[SerializeField]
	public Color _defaultHologramLightColor;

	[SerializeField]
	public Color _invalidHologramLightColor;
}
