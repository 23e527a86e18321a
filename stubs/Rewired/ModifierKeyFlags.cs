// Stand-in for Rewired.ModifierKeyFlags: the modifier keys a keyboard binding needs.
using System;

namespace Rewired
{
    [Flags]
    public enum ModifierKeyFlags
    {
        None = 0
    }
}
