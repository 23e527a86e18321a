/*
 * Lazily created singleton that holds the active save and a table of variables keyed by the hash
 * of their name. GetHashedVariable returns the stored value only when it has the requested type
 * and default otherwise, so GetFlag is false for a null, missing or non-bool entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveDataManager : MonoBehaviour
{
    private static SaveDataManager _sdm;

    public bool isUnlocked = true;

    public SaveData activeSave = new SaveData();

    public Dictionary<int, object> hashedVariables = new Dictionary<int, object>();

    public static SaveDataManager sdm
    {
        get
        {
            if (_sdm == null)
            {
                _sdm = new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
            }
            return _sdm;
        }
    }

    public T GetHashedVariable<T>(string variable)
    {
        if (variable != null && hashedVariables.TryGetValue(variable.GetHashCode(), out object value) && value is T result)
        {
            return result;
        }
        return default;
    }

    public bool GetFlag(string flag)
    {
        return GetHashedVariable<bool>(flag);
    }

    public void Awake()
    {
        _sdm = this;
    }
}
