/*
 * Lazily created checker that reports a build action as valid, through the callback, exactly when
 * the action carries action info.
 */
using System;

public class BuildValidityChecker
{
    public static BuildValidityChecker _instance;
    public static BuildValidityChecker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildValidityChecker();
            }
            return _instance;
        }
    }

    public void CheckValidity(BuildValidityCheckAction action, Action<bool> owner)
    {
        owner(action.actionInfo != null);
    }
}
