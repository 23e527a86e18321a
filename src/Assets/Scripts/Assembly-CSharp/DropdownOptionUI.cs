using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
public class DropdownOptionUI : MouseInteraction
{
	public TextMeshProUGUI text;
	public RectTransform rXfm;
	public CanvasGroup highlight;
}
