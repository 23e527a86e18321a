/*
 * A lazily created singleton that remembers which quick access button is selected.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class QuickAccessArea : MonoBehaviour
{
    private static QuickAccessArea _instance;

    public static QuickAccessArea instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(QuickAccessArea)).AddComponent<QuickAccessArea>();
            }
            return _instance;
        }
    }

    public int _selectedIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SelectButton(int index)
    {
        // The index is stored exactly as given, so callers decide which values are valid.
        _selectedIndex = index;
    }
}
