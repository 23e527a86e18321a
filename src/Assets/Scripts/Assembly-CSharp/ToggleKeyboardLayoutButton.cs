/*
 * Holds references for a keyboard layout toggle button: the Rewired `ControlMapper` and the
 * button's label text, plus two string constants.
 */
using Rewired;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;

public class ToggleKeyboardLayoutButton : MonoBehaviour
{
	public const string QWERTY_KEYBOARD_LOC = "32DB94ED4C31FCEA23617C5DF3D7A70BBED9C63FACAEF711013E3F17C2CBBA73";

	public const string AZERTY_KEYBOARD_LOC = "29F0875C36BD33CB5611E583112AA71EE01C12EB56608A407CD2881BD1525337";

	public ControlMapper controlMapper;

	public TextMeshProUGUI buttonText;
}
