// Stand-in for Rewired.Player: a player's actions, read from what the host or a test queued for this frame (an action by name or by id).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        public const int noButton = -1;

        public readonly int id;
        public readonly string name;
        public readonly ControllerHelper controllers;

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public bool GetButton(string actionName) => InputQueue.IsDown(actionName);

        public bool GetButtonDown(string actionName) => InputQueue.HeldFrames(actionName) == 1;
        public bool GetButtonDown(int actionId) => GetButtonDown(actionId.ToString());

        public bool GetButtonUp(string actionName) => InputQueue.WasDown(actionName) && !InputQueue.IsDown(actionName);

        /// <summary>
        /// Any release counts here, however long the press, unlike Rewired, which counts only a
        /// release that follows a short press.
        /// </summary>
        public bool GetButtonShortTimeUp(string actionName) => GetButtonUp(actionName);

        public float GetButtonTimePressed(string actionName)
        {
            int frames = InputQueue.HeldFrames(actionName);
            return frames > 0 ? (frames - 1) * Time.deltaTime : 0f;
        }

        /// <summary>
        /// Digital only: 1 while the action is down, else -1 while the action named with a leading
        /// "-" is down, else 0, unlike Rewired's analog values.
        /// </summary>
        public float GetAxis(string actionName) => InputQueue.IsDown(actionName) ? 1f : InputQueue.IsDown("-" + actionName) ? -1f : 0f;
        public float GetAxis(int actionId) => GetAxis(actionId.ToString());

        public float GetAxisRaw(int actionId) => GetAxis(actionId);
        public float GetAxisRaw(string actionName) => GetAxis(actionName);

        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) => new Vector2(GetAxis(xAxisActionId), GetAxis(yAxisActionId));
        public Vector2 GetAxisRawTwoD(int xAxisActionId, int yAxisActionId) => new Vector2(GetAxisRaw(xAxisActionId), GetAxisRaw(yAxisActionId));

        public sealed class ControllerHelper
        {
            public readonly MapHelper maps = new MapHelper();

            public IList<Controller> Controllers => ReInput.controllers.Controllers;

            public Mouse Mouse => ReInput.controllers.Mouse;

            public void SetLastActiveController(Controller controller) => ReInput.controllers.SetLastActiveController(controller);

            public sealed class MapHelper
            {
                public readonly ControllerMapEnabler mapEnabler = new ControllerMapEnabler();

                public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps, AxisRange axisRange, ModifierKeyFlags modifierKeyFlags, int mapCategoryId) => null;
            }
        }
    }
}
