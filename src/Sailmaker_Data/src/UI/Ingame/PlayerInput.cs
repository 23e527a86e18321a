/*
 * Per-player list of input actions, with a lazily created keyboard-and-mouse instance.
 * FindActionID returns the action with the given id, adding a new one with a fresh KeyBind when
 * none exists, so it never returns null.
 */
using System.Collections.Generic;

public class PlayerInput
{
    public class InputAction
    {
        public int id;
        public KeyBind keys = new KeyBind();

        public KeyBind GetKeys()
        {
            return keys;
        }
    }

    public static PlayerInput _keyboardAndMousePlayer;

    public List<InputAction> actions = new List<InputAction>();

    public static PlayerInput GetKeyboardAndMouseplayer()
    {
        if (_keyboardAndMousePlayer == null)
            _keyboardAndMousePlayer = new PlayerInput();
        return _keyboardAndMousePlayer;
    }

    public InputAction FindActionID(int id)
    {
        // Linear search; if ids repeat, the first match in list order wins.
        InputAction action = actions.Find(a => a.id == id);
        if (action == null)
        {
            action = new InputAction { id = id };
            actions.Add(action);
        }
        return action;
    }
}
