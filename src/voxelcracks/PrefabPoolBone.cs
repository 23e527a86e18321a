/*
 * A lazily created component that owns the shared PrefabPool, so the pooled entries live as long
 * as this object does.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PrefabPoolBone : MonoBehaviour
{
    public static PrefabPoolBone _instance;

    public static PrefabPoolBone Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PrefabPoolBone").AddComponent<PrefabPoolBone>();
            }
            return _instance;
        }
    }

    public PrefabPool pool = new PrefabPool();
}
