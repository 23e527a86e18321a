/*
 * Empty PropertyAttribute for marking fields; it carries no data.
 */
using UnityEngine;

public class SnapLayerAttribute : PropertyAttribute
{
}
