/*
 * Thin input helpers for Rewired player 0 by action name, plus Unity mouse buttons; GetAxisDown
 * returns the axis value only on the frame the action's button goes down, else 0.
 */
using Rewired;

namespace TLC.Input
{
    public static class CGInput
    {
        public static bool GetButtonDown(string actionName)
        {
            return ReInput.players.GetPlayer(0).GetButtonDown(actionName);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return UnityEngine.Input.GetMouseButtonDown(button);
        }

        public static float GetAxisDown(string actionName)
        {
            Rewired.Player player = ReInput.players.GetPlayer(0);
            return player.GetButtonDown(actionName) ? player.GetAxis(actionName) : 0f;
        }
    }
}
