using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public class RadialMenuButtonUI : MonoBehaviour
{
	[SerializeField]
	public Image ringSection;
	[SerializeField]
	public Image ringSectionSelected;
	[SerializeField]
	public Image ringSectionHovering;
	[SerializeField]
	public CanvasGroup selectedGroup;
	[SerializeField]
	public CanvasGroup hoveringGroup;
	[SerializeField]
	public Transform iconPivot;
	[SerializeField]
	public Image resourceIcon;
	[SerializeField]
	public TextMeshProUGUI resourceName;
	public float arcSpacing;
	public bool _isHighlighted;
}
