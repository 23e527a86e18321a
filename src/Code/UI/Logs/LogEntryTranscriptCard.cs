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
    }

    public void SetOffset(float offsetY)
    {
        this.xfm.anchoredPosition = new Vector2(0f, offsetY);
    }

    public void SetHeight(bool parentContainerCollapsed, float speakerGroupHeight)
    {
        if (parentContainerCollapsed)
        {
            base.gameObject.SetActive(false);
            return;
        }

        base.gameObject.SetActive(true);
        base.GetComponent<RectTransform>().sizeDelta = new Vector2(base.GetComponent<RectTransform>().sizeDelta.x, speakerGroupHeight);
    }

    public float GetHeight()
    {
        return this._minHeight;
    }
}
