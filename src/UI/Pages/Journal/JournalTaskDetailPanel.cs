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

    public JournalUI.TaskEntryInfo currentInfo;

    public void Open()
    {
        Set(currentInfo);
        Show();
    }

    public void Close()
    {
        Hide();
    }

    public override void Set(JournalUI.TaskEntryInfo info)
    {
        title.text       = info.questData?.title ?? "";
        description.text = info.questData?.displayText ?? "";

        pinnedStatusCG.alpha = info.pinned ? 1 : 0;

        time.text        = info.questData is null ? "" : info.questData.endConditions[0].location == Vector3Int.one*int.MaxValue ? "" : info.questData.validTimeRemaining();
    }
}
