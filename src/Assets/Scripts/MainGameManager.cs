using UnityEngine;

public static class MainGameManager
{
    public static void LoadMenu()
    {
        Debug.Log("[MainGameManager] loading the main menu");
    }
}
