// Stand-in for the keyboard map and action list that Rewired's input manager held in the scene: read from the game data
// (src/Resources/Rewired/KeyboardMap.json: a key to the actions it gives, an action's name to its id). Not a Rewired API.
using System.Collections.Generic;

namespace Rewired
{
    internal static class KeyboardMap
    {
        class Data
        {
            public Dictionary<string, int> actions = new Dictionary<string, int>();
            public Dictionary<string, string[]> keyboard = new Dictionary<string, string[]>();
        }

        static Data s_Data;

        static Data data
        {
            get
            {
                if (s_Data == null)
                {
                    var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Rewired/KeyboardMap");
                    s_Data = asset != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<Data>(asset.text) : new Data();
                }
                return s_Data;
            }
        }

        /// <summary>The names that a queued key or action makes down: itself, the actions its key gives, and each action's id ("-" before a negative axis's).</summary>
        internal static IEnumerable<string> Expand(string name)
        {
            yield return name;
            foreach (var key in data.keyboard)
                if (string.Equals(key.Key, name, System.StringComparison.OrdinalIgnoreCase))
                    foreach (var action in key.Value)
                    {
                        yield return action;
                        if (data.actions.TryGetValue(action.TrimStart('-'), out var id)) yield return action.StartsWith("-") ? "-" + id : id.ToString();
                    }
            foreach (var action in data.actions)
                if (string.Equals(action.Key, name, System.StringComparison.OrdinalIgnoreCase)) yield return action.Value.ToString();
                else if (action.Value.ToString() == name) yield return action.Key;
        }
    }
}
