/*
 * Lazily created singleton holding a network ownership flag, which BecomeNetworkOwner sets to true
 * and RemoveNetworkOwner sets to false. Repeating either call leaves the flag unchanged, so the
 * calls are idempotent.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TrajectoryIndicatorManager : MonoBehaviour
{
    private static TrajectoryIndicatorManager _instance;

    public static TrajectoryIndicatorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(TrajectoryIndicatorManager)).AddComponent<TrajectoryIndicatorManager>();
            }
            return _instance;
        }
    }

    public bool isNetworkOwner;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BecomeNetworkOwner()
    {
        isNetworkOwner = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveNetworkOwner()
    {
        isNetworkOwner = false;
    }
}
