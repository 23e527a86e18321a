/*
 * Obsolete component that only keeps serialized references for a radial menu: its buttons, a
 * button prefab and parent, the selected resource's image and name, and a canvas group.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using static Unity.Mathematics.math;
using System.Runtime.CompilerServices;
[Obsolete]
public class RadialVariantMenuUI : MonoBehaviour
{
	[SerializeField]
	public List<RadialMenuButtonUI> radialButtons;
	[SerializeField]
	public Image selectedResourceImg;
	[SerializeField]
	public TextMeshProUGUI selectedResourceName;
	[SerializeField]
	public bool isOreSelectionMenu;
	[SerializeField]
	public RectTransform buttonParent;
	[SerializeField]
	public RadialMenuButtonUI radialButtonPrefab;
	[SerializeField]
	public CanvasGroup cg;
}
