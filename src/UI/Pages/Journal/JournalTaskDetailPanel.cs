/*
 * Journal detail panel that shows the current task's title, description, pinned state and
 * remaining time. Open fills the panel from currentInfo before showing it, so currentInfo must be
 * assigned first.
 */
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
        // Missing quest data gives an empty title, description and time instead of an error.
        title.text       = info.questData?.title ?? "";
        description.text = info.questData?.displayText ?? "";

        pinnedStatusCG.alpha = info.pinned ? 1 : 0;

        // Time is blank without quest data, or when the first end condition's location is
        // int.MaxValue on every axis; otherwise it shows validTimeRemaining. When quest data
        // exists, endConditions needs at least one entry.
        time.text        = info.questData is null ? "" : info.questData.endConditions[0].location == Vector3Int.one*int.MaxValue ? "" : info.questData.validTimeRemaining();
    }

    /// <summary>The detail panel's view as the journal held it: its title, description and time texts and status groups.</summary>
    public static JournalTaskDetailPanel CreateView(Transform parent)
    {
        var panel = new GameObject("DetailPanel").AddComponent<JournalTaskDetailPanel>();
        panel.transform.SetParent(parent);
        panel.canvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
        panel.title = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        panel.description = new GameObject("Description").AddComponent<TextMeshProUGUI>();
        panel.time = new GameObject("Time").AddComponent<TextMeshProUGUI>();
        panel.pinnedStatusCG = new GameObject("Pinned").AddComponent<CanvasGroup>();
        panel.beaconsCG = new GameObject("Beacons").AddComponent<CanvasGroup>();
        foreach (Component part in new Component[] { panel.title, panel.description, panel.time, panel.pinnedStatusCG, panel.beaconsCG })
            part.transform.SetParent(panel.transform);
        return panel;
    }
}
