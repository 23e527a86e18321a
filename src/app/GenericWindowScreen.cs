/*
 * A lazily created singleton that keeps the last popup's title and message and writes them to the
 * Unity log.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class GenericWindowScreen : MonoBehaviour
{
    private static GenericWindowScreen _instance;

    public static GenericWindowScreen instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(GenericWindowScreen)).AddComponent<GenericWindowScreen>();
            }
            return _instance;
        }
    }

    public string title;
    public string message;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Popup(string title, string message)
    {
        this.title = title;
        this.message = message;
        // The log line reads "title: message", so Popup("Error", "Disk full") logs "Error: Disk
        // full".
        Debug.Log(title + ": " + message);
    }
}
