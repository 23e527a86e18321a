// Stand-in for AOT.MonoPInvokeCallbackAttribute (UnityEngine): marks a static method handed to native code as a callback; a plain attribute here.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
