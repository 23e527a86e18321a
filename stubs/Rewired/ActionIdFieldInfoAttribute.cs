// Stand-in for Rewired.Dev.ActionIdFieldInfoAttribute: marks the generated action-id constants with their category and name.
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }
}
