/*
 * Gives lazy access to a single FracturablesManager scene object, which instance creates on first
 * use or after the previous one was destroyed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FracturablesManager : MonoBehaviour
{
    public static FracturablesManager _instance;

    public static FracturablesManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("FracturablesManager").AddComponent<FracturablesManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
    }
}
