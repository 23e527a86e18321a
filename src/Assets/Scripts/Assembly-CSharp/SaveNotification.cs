/*
 * Holds the settings and state of an animated save indicator: sprite frames, frame rate, fade and
 * hold times, and float frame and fade counters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.CompilerServices;
public class SaveNotification : MonoBehaviour
{
	public Canvas myCanvas;
	public CanvasGroup canvasGroup;
	public RectTransform topLevelRect;
	public Sprite[] frames;
	public float frameRate;
	public Image notificationImage;
	public float fadeTime;
	public float minimumHoldTime;
	public float frameIndex;
	public bool readyToGoAway;
	public float fadeIndex;
}
