/*
 * Singleton holding the UI EventSystem. First access creates an object with both components, while
 * a scene instance registers itself in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RFUniverse.Managers
{
    public class EventSystemManager : MonoBehaviour
    {
        private static EventSystemManager _instance;

        public EventSystem inputModule;

        public static EventSystemManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("EventSystemManager").AddComponent<EventSystemManager>();
                    // Only the getter path adds an EventSystem; an instance registered by Awake
                    // keeps whatever inputModule it was given.
                    _instance.inputModule = _instance.gameObject.AddComponent<EventSystem>();
                }
                return _instance;
            }
        }

        public void Awake()
        {
            _instance = this;
        }
    }
}
