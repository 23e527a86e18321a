/*
 * Gives lazy access to one ConstructionProgressManager scene object. The instance getter creates
 * the object on first use, or again after Unity has destroyed the previous one.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ConstructionProgressManager : MonoBehaviour
{
    public static ConstructionProgressManager _instance;

    public static ConstructionProgressManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ConstructionProgressManager").AddComponent<ConstructionProgressManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator SpawnPlayerObjectTray()
    {
        yield break;
    }
}
