using TMPro;
using UnityEngine;

public class LogEntrySpeakerNameCard : CardUI<SpeakerInfo>
{
    [SerializeField]
    public TextMeshProUGUI speaker;

    public override void Set(SpeakerInfo speakerInfo)
    {
        string name = speakerInfo._displayName;
        this.speaker.text = name;
    }

    public void SetOffset(float offsetY)
    {
        this.xfm.anchoredPosition = new Vector2(0f, offsetY);
    }

    public RectTransform xfm;
}
