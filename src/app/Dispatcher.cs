/*
 * Lets any thread queue actions that Unity then runs during Update on the Dispatcher's own object.
 * Dispatch and RunAllInQueue share one queue and guard it with a lock, and Instance creates the
 * host object the first time it is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Dispatcher : MonoBehaviour
{
    private static Dispatcher _instance;

    public static Dispatcher Instance
    {
        get
        {
            // This is also true after an earlier Dispatcher was destroyed, because Unity's
            // equality treats destroyed objects as null, so a new object gets created.
            if (_instance == null)
            {
                _instance = new GameObject(nameof(Dispatcher)).AddComponent<Dispatcher>();
            }
            return _instance;
        }
    }

    public readonly Queue<Action> queue = new Queue<Action>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispatch(Action action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunAllInQueue()
    {
        while (true)
        {
            Action action;
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                action = queue.Dequeue();
            }
            // The action runs outside the lock, so it can call Dispatch without blocking. Anything
            // it queues runs in this same pass because Count is checked again on each loop. If an
            // action throws, the remaining actions stay queued for the next Update.
            action();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        RunAllInQueue();
    }
}
