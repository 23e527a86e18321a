/*
 * Times a pooled object and parks it back under its pool object instead of destroying it.
 * ActivateTimer sets the remaining time and activates the object. Cleanup reparents it,
 * deactivates it and sets the time to -1.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CleanupTimer : MonoBehaviour
{
    public float timeUntilCleanup = 3f;
    public float durationVariance = 0f;
    public float _timeRemaining = 0f;
    public float timeRemaining
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _timeRemaining; }
    }

    public GameObject prefabPool;
    public GameObject myPrefabPool
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return prefabPool; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupPoolPrefab(GameObject prefabObj)
    {
        prefabPool = prefabObj;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ActivateTimer(float timer = -1f)
	{
        // -1 asks for a random time: with 3 seconds and a variance of 0.5, it falls between 2.5
        // and 3.5.
        _timeRemaining = timer == -1 ? RandomizedCleanupTime() : timer;
        gameObject.SetActive(true);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float RandomizedCleanupTime()
    {
        return Random.Range(timeUntilCleanup - durationVariance, timeUntilCleanup + durationVariance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Cleanup()
    {
        // With no pool assigned, the object is destroyed instead of parked.
        if (prefabPool == null)
        {
            Debug.Log("ERROR. DESTROYING OBJECT! Cleanup has not been set to a prefab pool");
            Destroy(gameObject);
            return;
        }
        transform.SetParent(prefabPool.transform);

        gameObject.SetActive(false);
        _timeRemaining = -1;
    }
}
