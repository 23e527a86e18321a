// Stand-in for UnityEngine.Gradient: a colour gradient that fields hold; nothing built reads it.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient { }
}
