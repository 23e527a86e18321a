using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class JournalTaskDetailPanel : CardUI<JournalUI.TaskEntryInfo>
{
    [SerializeField] public TextMeshProUGUI title;
    [SerializeField] public TextMeshProUGUI description;
    [SerializeField] public TextMeshProUGUI time;
    [SerializeField] public CanvasGroup pinnedStatusCG;
    [SerializeField] public CanvasGroup beaconsCG;
    [SerializeField] public Image questImage;

    public override void Set(JournalUI.TaskEntryInfo info)
    {
        title.text       = info.quest?.title ?? "";
        description.text = info.quest?.description ?? "";

        pinnedStatusCG.alpha = info.pinned ? 1 : 0;

        time.text        = info.quest is null ? "" : info.quest.requirements[0].location == Vector3Int.one*int.MaxValue ? "" : info.quest.validTimeRemaining();
    }
}
