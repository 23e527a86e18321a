/*
 * Lazily created singleton. Awake makes the awakened component the instance, replacing one the
 * getter may have created earlier.
 */
using UnityEngine;

public class PickupSpawnHandler : MonoBehaviour
{
    private static PickupSpawnHandler _instance;

    public static PickupSpawnHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PickupSpawnHandler").AddComponent<PickupSpawnHandler>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
    }
}
