/*
 * Lazily created holder of player preferences such as voice volume and subtitles. Awake makes the
 * awakened component the shared pam instance.
 */
using UnityEngine;

public class PreferencesAndModifiers : MonoBehaviour
{
    private static PreferencesAndModifiers _pam;

    public float voiceVolume = 1f;

    public bool subtitlesEnabled;

    public static PreferencesAndModifiers pam
    {
        get
        {
            if (_pam == null)
            {
                _pam = new GameObject("PreferencesAndModifiers").AddComponent<PreferencesAndModifiers>();
            }
            return _pam;
        }
    }

    public void Awake()
    {
        _pam = this;
    }
}
