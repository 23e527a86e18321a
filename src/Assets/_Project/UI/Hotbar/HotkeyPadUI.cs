/*
 * Holds four HotkeyButtonUI references, one for each direction of a four-way pad; Select and Set
 * take a Direction_4Way to choose among them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HotkeyPadUI : MonoBehaviour
{
    [SerializeField] public HotkeyButtonUI up;
    [SerializeField] public HotkeyButtonUI left;
    [SerializeField] public HotkeyButtonUI right;
    [SerializeField] public HotkeyButtonUI down;

    public void Start()
    {
        
    }

    public void Select(Direction_4Way direction)
    {
        
    }

    public void Set(Direction_4Way direction, ResourceInfo info)
    {
        
    }

    public void Refresh()
    {
        
    }
}
