/*
 * Implements Unity EventSystem pointer-down and pointer-up handlers, so this object receives press
 * and release events over its UI area.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapViewInputListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnPointerDown(PointerEventData eventData)
	{

	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnPointerUp(PointerEventData eventData)
	{

	}
}
