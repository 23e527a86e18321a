using UnityEngine;

/// <summary>
/// Host-side component type with no members of its own.
/// </summary>
public class NetworkMapSharedHost : MonoBehaviour
{
}
