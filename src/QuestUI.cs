using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class QuestUI : MonoBehaviour
{
    [SerializeField] public Canvas myCanvas;

    [SerializeField] public RectTransform topLevelRect;

    /// <summary>
    /// The canvas group for handling the fade
    /// </summary>
    public CanvasGroup canvasGroup
    {
        get
        {
            // Looked up once from this object when unset, then cached.
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();

            return _canvasGroup;
        }
    }

    /// <summary>
    /// The maximum amount of quest lines to be presented on the screen at once.
    /// </summary>
    public int maxTasksShown
    {
        get
        {
            // This always equals the number of task containers, so adding a container raises the
            // limit.
            return tasks.Count;
        }
    }

    [Header("Task List")]
    [SerializeField] public CanvasGroup _canvasGroup;
    
    [SerializeField]
    public GameObject taskListTitle;

    /// <summary>
    /// A text element for notifying the player that there are more than 3 quests that are current. "+ x more quests"
    /// </summary>
    [SerializeField]
    public TextMeshProUGUI moreTasksText;

    /// <summary>
    /// References to the quest containers that present each quest. Usually 3.
    /// </summary>
    [Space(10)]
    [SerializeField]
    public List<QuestTaskUI> tasks;

    public PlayerQuestSystem questSystem;

    /// <summary>
    /// Quests that are currently showing on the screen.
    /// </summary>
    public System.Collections.Generic.List<QuestData> curQuests;

    /// <summary>
    /// Public getter for the current active quests.
    /// </summary>
    public System.Collections.Generic.List<QuestData> CurrentQuests
    {
        get
        {
            // This returns the list itself rather than a copy, so callers' changes alter the shown
            // quests.
            return curQuests;
        }
    }

    public void Start()
    {
        //get the quest system this is being displayed for.
        questSystem = GetComponentInParent<PlayerQuestSystem>();
    }

    public void Update()
    {
        

    }

    /// <summary>
    /// Add a quest to the current quests if it is not already added.
    /// </summary>
    /// <param name="data"></param>
    public void AddQuestShown(QuestData data)
    {
        // The check keeps curQuests free of duplicates.
        if(!curQuests.Contains(data))
        {
            curQuests.Add(data);
        }
    }

    /// <summary>
    /// Remove a quest from the current quests if it is already added.
    /// </summary>
    /// <param name="data"></param>
    public void FinishQuestShown(QuestData data)
    {
        // Removing a quest that isn't shown does nothing.
        if(curQuests.Contains(data))
        {
            curQuests.Remove(data);
        }
    }
}
