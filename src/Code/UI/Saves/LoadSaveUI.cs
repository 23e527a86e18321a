/*
 * Static helpers for scrolling. ScrollLerpTo eases a scrollbar toward a value and snaps once it is
 * close. ScrollLerp computes the scrollbar value that centres a given item in the viewport and
 * eases toward it.
 */
using System.CodeDom.Compiler;
using UnityEngine;
using UnityEngine.UI;

public class LoadSaveUI : MonoBehaviour
{

    public static void ScrollLerpTo(Scrollbar scrollbar, float scrollSpeed, float target)
    {
        // Within 0.01 the value snaps, so the frame-rate-scaled lerp actually reaches the target.
        if (Mathf.Abs(scrollbar.value - target) < 0.01f)
        {
            scrollbar.value = target;
            return;
        }

        scrollbar.value = Mathf.Lerp(scrollbar.value, target, scrollSpeed * Time.deltaTime);
    }

    public static void ScrollLerp(RectTransform xfm, RectTransform viewportBounds, RectTransform contentBounds, Scrollbar scrollbar, float scrollSpeed)
    {
        if (viewportBounds != null)
        {
            float height = viewportBounds.rect.height;
            float height2 = contentBounds.rect.height;
            Camera canvasCamera = viewportBounds.GetComponentInParent<Canvas>().worldCamera;
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(canvasCamera, xfm.position);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(contentBounds, screenPoint, canvasCamera, out localPoint);
            // num is the item's distance from the content's top as a fraction of content height,
            // and num2 is the visible fraction. Example: content 1000, viewport 250, item 500
            // below the top gives 0.5 and 0.25, so target = 1 - (0.5 - 0.125) / 0.75 = 0.5.
            float num = (contentBounds.rect.yMax - localPoint.y) / height2;
            float num2 = height / height2;
            float target = 1f - (num - num2 / 2f) / (1f - num2);
            ScrollLerpTo(scrollbar, scrollSpeed, target);
        }
    }
}
