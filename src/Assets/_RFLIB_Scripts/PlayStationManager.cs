// Plain stand-in for the game's PlayStation layer: this machine is a PC, so the user's language is the system's.
using UnityEngine;

public class PlayStationManager
{
    public static PlayStationManager instance = new PlayStationManager();

    public SystemLanguage GetUserLanguage()
    {
        return Application.systemLanguage;
    }
}
