using System.CodeDom.Compiler;
using UnityEngine;
using UnityEngine.UI;

public class LoadSaveUI : MonoBehaviour
{

    public static void ScrollLerpTo(Scrollbar scrollbar, float scrollSpeed, float target)
    {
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
            RectTransformUtility.WorldToScreenPoint(viewportBounds.GetComponentInParent<Canvas>().worldCamera, xfm.position);
            float num = (xfm.parent as RectTransform).rect.y * 2f + xfm.rect.height * (float)global::CameraSystem.playerCamera.activeCamera.pixelHeight / (viewportBounds.rect.height * viewportBounds.GetComponentInParent<Canvas>().transform.lossyScale.y);
            float num2 = height / height2;
            float target = 1f - (num - num2 / 2f) / (1f - num2);
            ScrollLerpTo(scrollbar, scrollSpeed, target);
        }
    }
}
