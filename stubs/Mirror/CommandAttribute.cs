// Stand-in for Mirror.CommandAttribute: marks a method a client asks the server to run; in the host it runs in this process as called.
using System;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }
}
