/*
 * Holds the references for an unlock's sidebar entry: image, title and ingredient slots, plus
 * thresher ingredient types and quantities kept in two arrays.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnlockSidebarInfo : MonoBehaviour
{
	[Tooltip("Will show the Sprite of the unlocked resource or upgrade")]
	[SerializeField]
	public Image unlockUpgradeImage;

	[Tooltip("Will show the Display Name of the unlocked resource or upgrade")]
	[SerializeField]
	public TextMeshProUGUI unlockUpgradeTitle;

	[Tooltip("if displaying an Upgrade, these will show the building requirements")]
	[SerializeField]
	public UnlockIngredient[] ingredients;

	public ResourceInfo[] _thresherIngredientTypes;

	public int[] _thresherIngredientQuantities;

	[Serializable]
	public struct UnlockIngredient
	{
		public GameObject Container;

		public Image Icon;

		public TextMeshProUGUI Name;

		public TextMeshProUGUI Count;
	}
}
