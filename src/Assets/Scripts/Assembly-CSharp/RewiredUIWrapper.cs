/*
 * Lazily created singleton that stores the current control map category. It starts at Gameplay,
 * and EnableMenuInputs switches it to Menus.
 */
using UnityEngine;

public class RewiredUIWrapper : MonoBehaviour
{
	public enum ControlMapCategory
	{
		Gameplay,
		Menus
	}

	public static RewiredUIWrapper _instance;

	public ControlMapCategory controlMapCategory;

	public static RewiredUIWrapper instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("RewiredUIWrapper").AddComponent<RewiredUIWrapper>();
			}
			return _instance;
		}
	}

	public void EnableMenuInputs()
	{
		this.controlMapCategory = ControlMapCategory.Menus;
	}
}
