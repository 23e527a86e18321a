/*
 * Simple on/off lamp: TurnOn and TurnOff change the on flag and mainObj's active state together,
 * ToggleLight flips between them, and Start turns the lamp off so it begins dark.
 */
using UnityEngine;

public class Headlamp : MonoBehaviour
{
    public bool _isOn = false;

    public bool isOn
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }
    }

    [SerializeField] public GameObject mainObj;
    [SerializeField] public float lerpSpeed = 1f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start()
    {
        TurnOff();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ToggleLight()
    {
        if (isOn == false)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        // The assignment inside the call sets the flag and passes the same value, so the flag and
        // mainObj stay matched through these methods.
        mainObj.SetActive(_isOn = false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        mainObj.SetActive(_isOn = true);
    }
}
