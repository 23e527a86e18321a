/*
 * Wraps a source component; Create returns a new Click1 around the given one.
 */
using UnityEngine;

namespace TLC.Audio
{
    public class Click1
    {
        public Component source;

        public static Click1 Create(Component source)
        {
            return new Click1 { source = source };
        }
    }
}
