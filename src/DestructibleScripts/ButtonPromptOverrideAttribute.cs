/*
 * Unity property attribute marker with no settings of its own.
 */
using UnityEngine;

public class ButtonPromptOverrideAttribute : PropertyAttribute
{
}
