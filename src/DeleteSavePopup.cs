/*
 * A confirmation popup for deleting one save. Open shows it and stores the save and a callback;
 * DeleteSave deletes that save, runs the callback and hides the popup. Visibility is driven only
 * by the canvas group's alpha, interactable and raycast settings.
 */
using TMPro;
using UnityEngine;

public class DeleteSavePopup : MonoBehaviour
{
    [SerializeField] public CanvasGroup myCanvasGroup;

    [SerializeField] public TextMeshProUGUI text;

    [SerializeField] CanvasGroup mkbCG;
    [SerializeField] CanvasGroup controllerCG;

    private bool _open;
    
    private SaveState.SaveMetadata mySave;
    private System.Action saveDeletedCB;

    public bool open
    {
        get { lock (this) return _open; }
    }

    /// <summary>
    /// A second Open while already open is ignored, so the first save and callback are kept.
    /// </summary>
    public void Open(SaveState.SaveMetadata save, System.Action onDeleteCallback)
    {
        lock (this)
        {
            if (!_open)
            {
                _open = true;
                myCanvasGroup.alpha = 1;
                myCanvasGroup.interactable = true;
                myCanvasGroup.blocksRaycasts = true;
                text.text = $"Are you sure you want to delete {save.worldName}?";
                mySave = save;
                saveDeletedCB = onDeleteCallback;
            }
        }
    }

    public void Close()
    {
        lock (this)
        {
            if (_open)
            {
                _open = false;
                myCanvasGroup.alpha = 0;
                myCanvasGroup.interactable = false;
                myCanvasGroup.blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// Deletes whichever save the last Open stored; the callback may be null and runs before Close.
    /// </summary>
    public void DeleteSave()
    {
        SaveState.DeleteSave(mySave);

        saveDeletedCB?.Invoke();
        
        Close();
    }
}
