/*
 * Component holding a dark and a light UI color.
 */
using UnityEngine;

public class PanelBGUI : MonoBehaviour
{
    public Color darkUIColor;
    public Color lightUIColor;
}
