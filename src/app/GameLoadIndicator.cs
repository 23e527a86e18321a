/*
 * Holds a load request flag and the save to load, reached through whichever instance woke last.
 */
using UnityEngine;

public class GameLoadIndicator : MonoBehaviour
{
    public static GameLoadIndicator instance;

    public bool loadingActive;
    public SaveState saveToLoad;

    public void Awake()
    {
        instance = this;
    }
}
