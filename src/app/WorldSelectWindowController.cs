/*
 * A lazily created singleton that exposes a contentRoot RectTransform; a newly created object has
 * it unset.
 */
using UnityEngine;

public class WorldSelectWindowController : MonoBehaviour
{
    private static WorldSelectWindowController _instance;

    public static WorldSelectWindowController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(WorldSelectWindowController)).AddComponent<WorldSelectWindowController>();
            }
            return _instance;
        }
    }

    public RectTransform contentRoot;
}
