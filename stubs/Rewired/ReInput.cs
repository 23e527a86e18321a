// Stand-in for Rewired.ReInput: the input manager; its players read the queued input, the keyboard and mouse are the attached controllers, and no action map is loaded.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady => true;

        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();
        public static readonly TimeHelper time = new TimeHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public sealed class PlayerHelper
        {
            readonly List<Player> m_Players = new List<Player>();

            public Player GetPlayer(int playerId)
            {
                foreach (var p in m_Players)
                    if (p.id == playerId) return p;
                // An unknown id makes and keeps a new player here, unlike Rewired, which returns
                // null for a player it has not configured.
                var player = new Player(playerId, "Player" + playerId);
                m_Players.Add(player);
                return player;
            }

            public Player GetPlayer(string name)
            {
                foreach (var p in m_Players)
                    if (p.name == name) return p;
                var player = new Player(m_Players.Count, name);
                m_Players.Add(player);
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            public readonly Keyboard Keyboard = new Keyboard();
            public readonly Mouse Mouse = new Mouse();
            public readonly IList<Controller> Controllers;

            Controller m_LastActive;

            internal ControllerHelper()
            {
                Controllers = new List<Controller> { Keyboard, Mouse }.AsReadOnly();
            }

            public int joystickCount => 0;

            public Controller GetLastActiveController() => m_LastActive;

            public void SetLastActiveController(Controller controller) => m_LastActive = controller;

            /// <summary>
            /// Only Unity's anyKey is read, and only when keyboard and mouse are included; no
            /// joystick is checked here, unlike Rewired.
            /// </summary>
            public bool GetAnyButton(bool includeKeyboardAndMouse) => includeKeyboardAndMouse && UnityEngine.Input.anyKey;

            public bool IsControllerAttachedToPlayer(string playerName, ControllerType controllerType) =>
                controllerType == ControllerType.Keyboard || controllerType == ControllerType.Mouse;

            public CustomController GetCustomController(string playerName, string controllerName) => null;
        }

        public sealed class TimeHelper
        {
            public float realtimeSinceStartup => UnityEngine.Time.realtimeSinceStartup;
        }

        public sealed class MappingHelper
        {
            public readonly IList<InputAction> Actions = new List<InputAction>().AsReadOnly();
            public readonly IList<InputMapCategory> MapCategories = new List<InputMapCategory>().AsReadOnly();

            /// <summary>
            /// Every name gives -1 here, unlike Rewired, which returns the id of a configured
            /// action.
            /// </summary>
            public int GetActionId(string actionName) => -1;
        }
    }
}
