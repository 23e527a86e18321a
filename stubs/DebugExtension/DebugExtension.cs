// Stand-in for the Debug Extension asset's DebugExtension: debug shapes for the scene view; nothing is drawn here.
using UnityEngine;

public static class DebugExtension
{
    public static void DebugWireSphere(Vector3 position, Color color, float radius = 1f, float duration = 0f) { }
}
