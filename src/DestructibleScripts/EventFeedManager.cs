/*
 * Lazily created manager exposing one event and a method that raises it; with no subscribers the
 * call does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EventFeedManager : MonoBehaviour
{
    private static EventFeedManager _instance;

    public static EventFeedManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(EventFeedManager)).AddComponent<EventFeedManager>();
            }
            return _instance;
        }
    }

    public event Action WhereWeAtEvent;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TriggerWhereWeAtEvent()
    {
        WhereWeAtEvent?.Invoke();
    }
}
