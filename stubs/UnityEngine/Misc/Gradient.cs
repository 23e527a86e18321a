// Stand-in for UnityEngine.Gradient: a colour gradient; no keys are set on it here, so it is the engine's default, white throughout.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) => Color.white;
    }
}
