// Stand-in for Mirror.SyncVarAttribute: marks a field that the server keeps in step on clients; in one process the field simply keeps its value.
using System;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
        public string hook;
    }
}
