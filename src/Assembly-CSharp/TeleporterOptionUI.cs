/*
 * Fills one row of the teleporter list with a biome's icon and name, the horizontal coordinates of
 * a location, and whether the row is highlighted.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TeleporterOptionUI : MonoBehaviour
{
	[SerializeField]
	public Image biomeIcon;

	[SerializeField]
	public TextMeshProUGUI biomeNameText;

	[SerializeField]
	public TextMeshProUGUI locationText;

	[SerializeField]
	public CanvasGroup selectedCG;

	public RectTransform xfm;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(BiomeDefinition biome, Vector3 location, bool selected = false)
	{
		biomeIcon.sprite = biome.mapSpritePlanet;
		biomeNameText.text = biome.biomeName;
		// Only x and z are shown, each rounded to a whole number; height is dropped.
		string text = Mathf.Round(location.x).ToString();
		string text2 = Mathf.Round(location.z).ToString();
		// The TextMeshPro mspace tags give every character the same width, so the coordinates of
		// different rows line up.
		locationText.text = "<mspace=12>" + text + "</mspace>, <mspace=12>" + text2 + "</mspace>";
		selectedCG.alpha = (selected ? 1f : 0f);
	}
}
