/*
 * Wraps a source component; Create returns a new wrapper around the given one.
 */
using UnityEngine;

namespace TLC.Audio
{
    public class ActiveSound
    {
        public Component source;

        public static ActiveSound Create(Component source)
        {
            return new ActiveSound { source = source };
        }
    }
}
