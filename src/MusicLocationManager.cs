/*
 * Global holder of the current music location index. The getter creates a host object when needed,
 * and Awake replaces the instance with the awakened component, so a scene copy takes over once it
 * wakes.
 */
using UnityEngine;

public class MusicLocationManager : MonoBehaviour
{
    private static MusicLocationManager _instance;

    public int currentMusicLocation;

    public static MusicLocationManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MusicLocationManager").AddComponent<MusicLocationManager>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
    }
}
