/*
 * Pooled marker card that places a resource icon along the x axis according to the seek quality,
 * with higher quality sitting closer to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherKnownResourceCard : CardUI<PlayerOmniseeker.SeekInfo>
{
    [SerializeField] public Image icon;
    [SerializeField] public RectTransform xfm;

    public override void Set(PlayerOmniseeker.SeekInfo info)
    {
        // Quality 75 gives x = 100 * (1 - 0.75) = 25, quality 100 gives 0 and quality 0 gives 100.
        SetPosition(100 * (1 - info.quality * 0.01f));
        SetSprite(SaveState.GetResInfoFromId(info.associatedResId).sprite);
    }

    public void SetPosition(float offsetX)
    {
        Vector3 pos = xfm.localPosition;
        pos.x = offsetX;

        xfm.localPosition = pos;
    }

    public void SetSprite(Sprite rawSprite)
    {
        icon.sprite = rawSprite;
    }
}
