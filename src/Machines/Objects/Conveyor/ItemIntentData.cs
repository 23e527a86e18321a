/*
 * Serializable value whose toggle stashes it and sets zero, or restores the stash.
 */
using System;

[Serializable]
public struct ItemIntentData
{
  public float value;
  public float toggledValue;

  public void ToggleZero()
  {
    // Toggle trace: 5 becomes 0 with 5 stashed, then back to 5 with the stash cleared.
    if (value != 0f)
    {
      toggledValue = value;
      value = 0f;
    }
    else
    {
      value = toggledValue;
      toggledValue = 0f;
    }
  }

  public T Get<T>() where T : struct
  {
    return (T)(object)this;
  }
}
