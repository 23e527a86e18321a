/*
 * Singleton holder for the recipe picker's canvas, group, raycaster and scroll references,
 * registered in Awake. Its Open, Close, SetAlpha and SetBlocksRaycasts entry points leave all
 * state unchanged as written.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class RecipePickerUI : MonoBehaviour
{
	public static RecipePickerUI instance;

	public void Awake()
	{
		instance = this;
	}

	[SerializeField]
	public Canvas myCanvas;

	[SerializeField]
	public CanvasGroup canvasGroup;

	[SerializeField]
	public GraphicRaycaster myRaycaster;

	[SerializeField]
	public RectTransform topLevelRect;

	[SerializeField]
	public ScrollRect[] myScrollRects;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAlpha(float value)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetBlocksRaycasts(bool value)
	{
	}
}
