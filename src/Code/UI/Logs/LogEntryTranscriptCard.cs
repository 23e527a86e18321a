/*
 * Shows a narrative entry's short text inside a log entry card. The parent card positions it with
 * SetOffset and sizes it with SetHeight. GetHeight reports the serialized minimum rather than a
 * measured text height, so the parent stacks transcripts in fixed steps.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

public class LogEntryTranscriptCard : CardUI<NarrativeEntryData>
{
    [SerializeField]
    public TextMeshProUGUI transcription;

    [SerializeField]
    public RectTransform transcriptionXfm;

    [SerializeField]
    public float _minHeight;

    [SerializeField]
    [ReadOnly]
    public float preferredHeight;

    public RectTransform xfm;

    public override void Set(NarrativeEntryData entry)
    {
        transcription.text = entry.shortText;
    }

    public void SetOffset(float offsetY)
    {
        this.xfm.anchoredPosition = new Vector2(0f, offsetY);
    }

    public void SetHeight(bool parentContainerCollapsed, float speakerGroupHeight)
    {
        // A collapsed parent deactivates the whole card rather than shrinking it.
        if (parentContainerCollapsed)
        {
            base.gameObject.SetActive(false);
            return;
        }

        base.gameObject.SetActive(true);
        // Uses the RectTransform on this object, which CreateView also stores in xfm.
        base.GetComponent<RectTransform>().sizeDelta = new Vector2(base.GetComponent<RectTransform>().sizeDelta.x, speakerGroupHeight);
    }

    public float GetHeight()
    {
        return this._minHeight;
    }

    /// <summary>A transcript card's view as the log entry's prefab held it: its text.</summary>
    public static LogEntryTranscriptCard CreateView(Transform parent)
    {
        var card = UIMenu.CreatePart<LogEntryTranscriptCard>("TranscriptCard", parent);
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
        card.transcription = UIMenu.CreatePart<TextMeshProUGUI>("Transcription", card.transform);
        return card;
    }
}
