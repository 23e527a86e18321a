/*
 * Lazily created singleton that tracks progress: cores collected, a list of growing plants, and
 * whole seconds elapsed in game time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameProgressTracker : MonoBehaviour
{
    public static GameProgressTracker _instance;

    public static GameProgressTracker instance
    {
        get
        {
            if (_instance == null)
            {
                // On first access, a new GameObject carrying the tracker is created in the scene.
                _instance = new GameObject("GameProgressTracker").AddComponent<GameProgressTracker>();
            }
            return _instance;
        }
    }

    public int coresCollected;
    public List<int> plantsGrowingOnCurrentPlanet = new List<int>();

    public int secondsElapsed
    {
        get
        {
            // Floors Time.time, so 2.9 seconds reads as 2.
            return Mathf.FloorToInt(Time.time);
        }
    }

    public IEnumerator CollectCore(int amount, Vector3 position)
    {
        // As an iterator body, this runs on the coroutine's first step, not when CollectCore is
        // called.
        coresCollected += amount;
        yield break;
    }
}
