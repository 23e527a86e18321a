/*
 * A lazily created singleton that tracks the current controller prompt set and whether prompts
 * should be shown. SwapTo changes the current set: it hides the old set's GameObject and applies
 * the stored isDisplayed value to the new one. DisplayButtonPrompts and HideButtonPrompts change
 * that flag and apply it at once. The flag outlives swaps, so a set swapped in while prompts are
 * hidden stays hidden until DisplayButtonPrompts runs.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Techtonica.UI
{
	public class ButtonPrompts : MonoBehaviour
	{
		public static ButtonPrompts _instance;

		public ControllerInventoryButtonPrompts currentPrompts;

		public EventTracker currentTracker;

		public bool isDisplayed;

		public static ButtonPrompts instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Unity's overloaded == treats a destroyed component as null, so a destroyed
				// instance is replaced by a new GameObject.
				if (_instance == null)
				{
					_instance = new GameObject("ButtonPrompts").AddComponent<ButtonPrompts>();
				}
				return _instance;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SwapTo(EventTracker tracker, ControllerInventoryButtonPrompts prompts)
		{
			// Passing the same set again skips the hide, so it is not switched off and then on
			// again.
			if (currentPrompts != null && currentPrompts != prompts)
			{
				currentPrompts.gameObject.SetActive(false);
			}
			currentTracker = tracker;
			currentPrompts = prompts;
			// Points the tracker at the new set as well, so the tracker and currentTracker agree.
			tracker.prompts = prompts;
			if (currentPrompts != null)
			{
				currentPrompts.gameObject.SetActive(isDisplayed);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DisplayButtonPrompts()
		{
			isDisplayed = true;
			if (currentPrompts != null)
			{
				currentPrompts.gameObject.SetActive(true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideButtonPrompts()
		{
			isDisplayed = false;
			if (currentPrompts != null)
			{
				currentPrompts.gameObject.SetActive(false);
			}
		}
	}
}
