/*
 * Keeps a static list of registered menus, where the last open entry counts as on top and any open
 * entry means a menu is active. SortMenus drops destroyed entries and orders the rest by sibling
 * index. After sorting, the top menu is the open one with the highest sibling index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuManager : MonoBehaviour
{
	public static UIMenuManager _instance;

	public static readonly List<UIMenu> menus = new List<UIMenu>();

	public static UIMenuManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("UIMenuManager").AddComponent<UIMenuManager>();
			}
			return _instance;
		}
	}

	public static UIMenu menuOnTop
	{
		get
		{
			for (int i = menus.Count - 1; i >= 0; i--)
			{
				// The null check skips destroyed menus that are still in the list.
				if (menus[i] != null && menus[i].isOpen)
				{
					return menus[i];
				}
			}
			return null;
		}
	}

	public static bool isInMenu
	{
		get
		{
			return menuOnTop != null;
		}
	}

	public static void RegisterUIMenu(UIMenu menu)
	{
		// A menu that is already registered is not added again.
		if (!menus.Contains(menu))
		{
			menus.Add(menu);
		}
	}

	public void SortMenus()
	{
		menus.RemoveAll((UIMenu menu) => menu == null);
		menus.Sort((UIMenu a, UIMenu b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
	}
}
