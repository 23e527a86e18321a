/*
 * Wraps a source component; Create returns a new IdleSound around the given one.
 */
using UnityEngine;

namespace TLC.Audio
{
    public class IdleSound
    {
        public Component source;

        public static IdleSound Create(Component source)
        {
            return new IdleSound { source = source };
        }
    }
}
