/*
 * Singleton holding menu headers, an info button and a picker dropdown; Awake registers the scene
 * instance and main creates one when none is registered.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIPageMappingDreamland : MonoBehaviour
{
	public static UIPageMappingDreamland _main;

	public MenuHeader sequenceMenuHeader;

	public MenuHeader pickerMenuHeader;

	public BasePseudoButton extractorInfoButton;

	public GameObject pickerDropdown;

	public static UIPageMappingDreamland main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UIPageMappingDreamland").AddComponent<UIPageMappingDreamland>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnablePickerDropdown(bool enable)
	{
		// With no dropdown assigned, EnablePickerDropdown does nothing instead of throwing.
		if (pickerDropdown != null)
		{
			pickerDropdown.SetActive(enable);
		}
	}
}
