/*
 * Lazily created singleton that holds the current action map name; SwitchActionMap only records
 * the given string and calls no input system.
 */
namespace TLC.Input
{
    public class CGInputManager
    {
        public static CGInputManager _instance;

        public static CGInputManager instance
        {
            get
            {
                if (_instance == null)
                    _instance = new CGInputManager();

                return _instance;
            }
        }

        public string actionMap;

        public void SwitchActionMap(string actionMap)
        {
            this.actionMap = actionMap;
        }
    }
}
