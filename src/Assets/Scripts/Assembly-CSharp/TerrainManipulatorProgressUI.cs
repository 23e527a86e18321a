/*
 * Holds the scene references for the manipulator's progress display: the fill bar and masks, heat
 * percentage and overheat warning, the coolant panel, and the manipulator being shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorProgressUI : MonoBehaviour
{
	[SerializeField]
	public Image fillImage;

	[SerializeField]
	public CanvasGroup fillMask;

	[SerializeField]
	public CanvasGroup mask;

	[SerializeField]
	public CanvasGroup heatMask;

	[SerializeField]
	public TextMeshProUGUI heatPct;

	[SerializeField]
	public CanvasGroup overheatWarning;

	[SerializeField]
	public CanvasGroup coolantUI;

	[SerializeField]
	public Image coolantType;

	[SerializeField]
	public Image coolantFillBar;

	[SerializeField]
	public TextMeshProUGUI coolantCount;

	[SerializeField]
	public ResourceInfo terrainManipulatorInfo;

	public TerrainManipulator terrainManipulator;
}
