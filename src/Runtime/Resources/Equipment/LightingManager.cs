/*
 * Scene-wide lighting settings reached through a lazily created singleton: main returns _main,
 * first creating a GameObject with this component when none is set. It holds the lighting style
 * and the current ambient color, intensity and range curves.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LightingManager : MonoBehaviour
{
    public static LightingManager _main;

    public static LightingManager main
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's null check also matches a destroyed component, so main builds a fresh object
            // after the old one is destroyed.
            if (_main == null)
            {
                _main = new GameObject("LightingManager").AddComponent<LightingManager>();
            }
            return _main;
        }
    }

    public enum LightingType
    {
        Realistic,
        Neon
    }

    [System.Serializable]
    public class AmbientColor
    {
        public Gradient colorGradient = new Gradient();
        public AnimationCurve intensityCurve = new AnimationCurve();
        public AnimationCurve rangeCurve = new AnimationCurve();
    }

    public LightingType lightingType;
    public AmbientColor curColor = new AmbientColor();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AmbientColor GetCurColor()
    {
        // Returns the stored instance itself, so a caller's edits change curColor.
        return curColor;
    }
}
