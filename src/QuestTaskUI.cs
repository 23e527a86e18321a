/*
 * Shows one quest's text and, while its progress bar object is active, a fill driven each frame by
 * the quest's progress. SetQuest stores the quest and builds the text, and a coroutine enables the
 * text field two frames later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class QuestTaskUI : MonoBehaviour
{
    [SerializeField] public RectTransform xfm;

    [SerializeField]
    public TextMeshProUGUI textField;

    [SerializeField]
    public GameObject progressBarGroup;

    [SerializeField]
    public Image progressFill;

    [SerializeField]
    public Color fillColor;

    [SerializeField]
    public Color completeFillColor;

    public QuestData curQuest;

    public bool showProgress;

    public void SetQuest(QuestData quest)
    {
        curQuest = quest;
        LocalizeCallback();
    }

    // Start is called before the first frame update
    public void Start()
    {
        textField.autoSizeTextContainer = true;
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void LateUpdate()
    {
        // Without braces this check guards the whole if that follows, so a missing progress bar
        // skips the update.
        if(progressBarGroup != null)

        if(progressBarGroup.activeInHierarchy)
        {
            float proc = curQuest.EvaluateProgress();
            // Progress maps onto 0.1 to 1.0, so 0 still shows a tenth of the bar and 0.5 shows
            // 0.55.
            progressFill.fillAmount = Mathf.Lerp(0.1f, 1.0f, proc);
            progressFill.color = curQuest.EvaluateEndCondition() ? completeFillColor : fillColor;
        }
    }

    public IEnumerator DelayedSetText()
    {
        yield return null;
        yield return null;

        textField.enabled = true;
    }

    public void LocalizeCallback()
    {
        curQuest.EvaluateProgressFraction(out int amount, out int target);
        // A target of 0 or less leaves off the count; an amount of 2 with a target of 5 appends "
        // (2/5)".
        textField.text = curQuest.GetDisplayText() + (target > 0 ? " (" + amount + "/" + target +")" : null);
        StartCoroutine(DelayedSetText());
    }
}
