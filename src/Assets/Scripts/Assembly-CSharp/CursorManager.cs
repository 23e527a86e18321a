/*
 * Reports whether the pointer is over UI, returning false instead of throwing when no EventSystem
 * exists.
 */
using UnityEngine.EventSystems;

public static class CursorManager
{
	public static bool overUI
	{
		get
		{
			return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
		}
	}
}
