/*
 * Runs a callback after a delay through a coroutine on the given owner. The returned Coroutine
 * lets the owner stop it early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EventBroker
{
    public static Coroutine CallDelayed(MonoBehaviour owner, Action callback, List<Type> blockingEvents, object context, float delay)
    {
        return owner.StartCoroutine(CallAfter(callback, delay));
    }

    private static IEnumerator CallAfter(Action callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        // A null callback is skipped.
        callback?.Invoke();
    }
}
