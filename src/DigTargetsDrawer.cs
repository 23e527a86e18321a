/*
 * Component holding the colour for dig targets, settable through one method.
 */
using UnityEngine;

public class DigTargetsDrawer : MonoBehaviour {
    public Color digTargetsColor;

    public void SetDigTargetsColor(Color color) {
        digTargetsColor = color;
    }
}
