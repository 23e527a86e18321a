/*
 * Lazily created singleton component. PlayJoinLeaveGame logs the player's name followed by whether
 * they joined or left.
 */
using UnityEngine;

public class UISoundPlayer : MonoBehaviour
{
    public static UISoundPlayer instanceRef;
    public static UISoundPlayer _instance
    {
        get
        {
            if (instanceRef == null)
            {
                instanceRef = new GameObject("UISoundPlayer").AddComponent<UISoundPlayer>();
            }
            return instanceRef;
        }
    }

    public void PlayJoinLeaveGame(string playerName, ulong playerId, bool joined)
    {
        Debug.Log(playerName + (joined ? " joined the game" : " left the game"));
    }
}
