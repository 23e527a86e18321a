/*
 * Shows one of two icons to reflect playback state: Set(true) shows play and hides pause. It also
 * exposes its Unity button so callers can check whether it is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogEntryPlaybackButton : MonoBehaviour
{
    [SerializeField]
    public GameObject playIcon;
    [SerializeField]
    public GameObject pauseIcon;

    [SerializeField]
    public Button _button;

    public Button button
    {
        get
        {
            return _button;
        }
    }
    public void Set(bool showPlayIcon)
    {
        this.playIcon.SetActive(showPlayIcon);
        this.pauseIcon.SetActive(!showPlayIcon);
    }
}
