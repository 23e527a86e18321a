using UnityEngine;

public class SaveDataManager : MonoBehaviour
{
    private static SaveDataManager _sdm;

    public bool isUnlocked = true;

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

    public void Awake()
    {
        _sdm = this;
    }
}
