/*
 * A lazily created singleton that holds the current toast's text and whether it is timed or
 * indefinite. Every popup is also written to the Unity log.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ToastMessageWindow : MonoBehaviour
{
    private static ToastMessageWindow _instance;

    public static ToastMessageWindow instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(ToastMessageWindow)).AddComponent<ToastMessageWindow>();
            }
            return _instance;
        }
    }

    public string title;
    public string message;
    public bool indefinite;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Popup(string title, string message)
    {
        this.title = title;
        this.message = message;
        // A timed popup always clears the indefinite flag, so it replaces an earlier indefinite
        // toast.
        indefinite = false;
        Debug.Log(title + ": " + message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PopupIndefinite(string message)
    {
        // Indefinite toasts have no title, so the title is set to null and only the message is
        // logged.
        title = null;
        this.message = message;
        indefinite = true;
        Debug.Log(message);
    }
}
