/*
 * UI menu that shows a feedback string in a text field. Setting feedback stores it and refreshes
 * at once.
 */
using TMPro;

public class KeyValueInfoMenu : UIMenu
{
    public TextMeshProUGUI feedbackText;
    public string currentFeedback;

    public override void ProcessInput()
    {
    }

    public override void SoftRefresh()
    {
        // Without a text field, the feedback is kept but not shown.
        if (feedbackText != null)
            feedbackText.text = currentFeedback;
    }

    public void FeedbackChangedCallback(string feedback)
    {
        currentFeedback = feedback;
        SoftRefresh();
    }
}
