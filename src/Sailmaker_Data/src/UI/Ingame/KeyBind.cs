/*
 * One main key and two alternates, plus two modifiers whose pressed properties are false without
 * polling Input whenever the modifier is KeyCode.None.
 */
using UnityEngine;

public class KeyBind
{
    public KeyCode mainKeycode;
    public KeyCode alternateKeycode;
    public KeyCode alternateKeycode2;
    public KeyCode alternateModifier1;
    public KeyCode alternateModifier2;

    public bool alternateModifier1Pressed => alternateModifier1 != KeyCode.None && Input.GetKey(alternateModifier1);
    public bool alternateModifier2Pressed => alternateModifier2 != KeyCode.None && Input.GetKey(alternateModifier2);
}
