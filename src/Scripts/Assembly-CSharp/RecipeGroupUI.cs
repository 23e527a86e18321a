/*
 * A titled group of recipe slots laid out in one row. SetupGroup writes the header's title and
 * returns the group, so calls can be chained. RefreshSlotPositions reparents each slot under
 * gridParent and spaces the slots evenly along x.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class RecipeGroupUI : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI title;

	[SerializeField]
	public Transform _gridParent;

	[SerializeField]
	public RectTransform _rect;

	public List<RecipeSlotUI_ShortcutMenu> recipeSlots = new List<RecipeSlotUI_ShortcutMenu>();

	public Transform gridParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _gridParent;
		}
	}

	public RectTransform rect
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _rect;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(SchematicsSubHeader header)
	{
		title.text = header.title;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RecipeGroupUI SetupGroup(SchematicsSubHeader header)
	{
		Set(header);
		return this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshSlotPositions(float spacing)
	{
		for (int i = 0; i < recipeSlots.Count; i++)
		{
			recipeSlots[i].transform.SetParent(gridParent);
			recipeSlots[i].transform.localPosition = new Vector3(i * spacing, 0f, 0f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearAll()
	{
		recipeSlots.Clear();
	}
}
