/*
 * Holds a jetpack object, its resource info and an on flag exposed read-only through isOn; Update
 * does nothing, and nothing here changes the flag.
 */
using UnityEngine;

public class Jetpack : MonoBehaviour
{
    [SerializeField] public GameObject jetpackObj;
    [SerializeField] public ResourceInfo resourceInfo;

    public bool _isOn = false;

    public bool isOn
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }
    }

    // Update is called once per frame
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}
