/*
 * Transit-system slot that adds a locked state and a vertical fill bar to ResourceSlotUI. SetData
 * either clears the slot or shows a stack together with its fill ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitSystemResourceSlotUI : ResourceSlotUI
{
    [SerializeField] public CanvasGroup lockedMask;
    [SerializeField] public CanvasGroup fillImageCG;
    [SerializeField] public RectTransform fillImageRect;
    /// <summary>
    /// Locking hides the count text, pips, fill and icons and shows the locked mask. Unlocking
    /// restores the masks, pips, fill and text but leaves the icons as they are.
    /// </summary>
    public virtual void SetLocked(bool isLocked) 
    {
        lockedMask.alpha = isLocked ? 1 : 0;

        regularMask.alpha    = !isLocked ? 1 : 0;
        reddedOutMassk.alpha = 0;

        resourceCountText.enabled = !isLocked;
        foreach (CanvasGroup pip in pips)
            pip.alpha = (!isLocked) ? 1 : 0;
        fillImageCG.alpha = !isLocked ? 1 : 0;

        if (isLocked)
            foreach (Image img in resourceIcons)
                img.enabled = false;
    }

    public void SetFill (float fillAmount)
    {
        // Lowers the top edge by fillAmount times 112: 0 leaves offsetMax.y at 0 and 1 moves it to
        // -112.
        fillImageRect.offsetMax = new Vector2(fillImageRect.offsetMax.x, 0f - (fillAmount * 112f));
    }

    public void SetData(bool isVisible, int resId, int count, int total = 0)
    {
        SetVisible(isVisible);
        if (!isVisible || resId <= 0)
        {
            Clear();
            return;
        }
        Set(new ResourceStack(resId, count));
        // A count of 3 out of a total of 4 gives 0.75, and a total of 0 or less gives an empty
        // bar.
        SetFill(total > 0 ? Mathf.Clamp01((float)count / total) : 0f);
    }

    /// <summary>
    /// Sets id -1 through the int overload, then highlights the cleared slot.
    /// </summary>
    public override void Clear() 
    {
        Set(-1);

        Highlight();
    }
}
