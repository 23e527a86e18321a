// Stand-in for Rewired.ControllerMapEnabler: turns a player's controller maps on and off by rule sets; no map is loaded here, so applying changes nothing.
using System.Collections.Generic;

namespace Rewired
{
    public sealed class ControllerMapEnabler
    {
        public readonly List<RuleSet> ruleSets = new List<RuleSet>();

        public void Apply() { }

        public sealed class RuleSet
        {
            public string tag;
            public int id;
            public bool enabled;
        }
    }
}
