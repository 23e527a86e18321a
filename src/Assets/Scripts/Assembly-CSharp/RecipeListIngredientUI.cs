/*
 * Serialized view of one ingredient line: its text, icon, check and cross marks, and colours for
 * default, recursive and not-enough states.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public class RecipeListIngredientUI : MonoBehaviour
{
	[SerializeField]
	public Color defaultColor;
	[SerializeField]
	public Color recursiveColor;
	[SerializeField]
	public Color notEnoughColor;
	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI text;
	[SerializeField]
	public Image icon;
	[Space(10f)]
	[SerializeField]
	public Image checkmark;
	[SerializeField]
	public Image xmark;
}
