using UnityEngine;

/// <summary>
/// Component type for item instances, with no members of its own.
/// </summary>
public class ItemInstance : MonoBehaviour
{
}
