/*
 * Holds a save-name template whose shown name appends the count of new worlds started this run,
 * and the loading-status audio parameter name.
 */
using FMODUnity;
using TMPro;
using UnityEngine;

[System.Serializable]
public class CustomSaveInfo
{
    [SerializeField] public string _saveName;
    public string saveName 
    {
        get
        {
            return _saveName + " " + FlowManager.PLAYER_GENERATED_WORLD_COUNT;
        }
    }
}

public static class OrangeSaveSystem
{
    public const string gameLoadingStatusAudioParam = "GameLoadingStatus";
}
