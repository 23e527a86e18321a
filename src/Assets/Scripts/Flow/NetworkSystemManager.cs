/*
 * Gives lazy access to one NetworkSystemManager. Closing the game through it delegates to
 * QuitMultiplayerGame.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class NetworkSystemManager : MonoBehaviour
{
    public static NetworkSystemManager _instance;

    public static NetworkSystemManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("NetworkSystemManager").AddComponent<NetworkSystemManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCloseGame()
    {
        NetworkManagerNfrGameBased.QuitMultiplayerGame();
    }
}
