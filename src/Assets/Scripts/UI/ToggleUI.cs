/*
 * A button-style boolean. Toggle flips currentState, notifies OnToggle with the new value, then
 * shows or hides the active object. Set calls Toggle only when the requested state differs, so
 * setting the current value fires no callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NaughtyAttributes;

public class ToggleUI : MonoBehaviour
{
    public Button toggle;
    [SerializeField] public GameObject active;

    public bool currentState;
    
    public Action<bool> OnToggle;

    
    public void Toggle()
    {
        currentState = !currentState;
        
        // Listeners are notified before the active object is updated.
        OnToggle?.Invoke( currentState );
        
        Refresh();
    }

    public void Refresh()
    {
        active.SetActive(currentState);
    }

    public void Set( bool state )
    {
        if ( state == currentState )
            return;
            
        Toggle();
    }
}
