/*
 * Shows one speaker's display name and places itself at a vertical offset within the entry card's
 * speaker container.
 */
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

    /// <summary>
    /// Assigned in CreateView; SetOffset needs it.
    /// </summary>
    public RectTransform xfm;

    /// <summary>A speaker card's view as the log entry's prefab held it: the speaker's name.</summary>
    public static LogEntrySpeakerNameCard CreateView(Transform parent)
    {
        var card = UIMenu.CreatePart<LogEntrySpeakerNameCard>("SpeakerCard", parent);
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
        card.speaker = UIMenu.CreatePart<TextMeshProUGUI>("Speaker", card.transform);
        return card;
    }
}
