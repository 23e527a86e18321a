// Stand-in for the KriptoFX Realistic Effects asset, RBC_Disappear: fades an object out over a time; keeps the time it is given.
using UnityEngine;

public class RBC_Disappear : MonoBehaviour
{
    public float TimeToRun;

    public void UpdateChanges()
    {
    }
}
