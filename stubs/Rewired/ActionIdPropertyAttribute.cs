// Stand-in for Rewired.ActionIdPropertyAttribute: marks an int field as holding an action id from the given constants class.
using System;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public Type Type { get; }

        public ActionIdPropertyAttribute(Type type)
        {
            Type = type;
        }
    }
}
