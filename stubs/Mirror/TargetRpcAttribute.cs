// Stand-in for Mirror.TargetRpcAttribute: marks a method the server runs on one client; in the host it runs in this process as called.
using System;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TargetRpcAttribute : Attribute
    {
        public int channel = Channels.Reliable;
    }
}
