/*
 * Lazily created tracker holding destructible collection data inside a Tracked wrapper.
 */
using UnityEngine;

public class CollectionTracker : MonoBehaviour
{
    private static CollectionTracker _instance;

    public static CollectionTracker instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(CollectionTracker)).AddComponent<CollectionTracker>();
            }
            return _instance;
        }
    }

    public Tracked<DestructibleCollection> destructibleCollections = new Tracked<DestructibleCollection>(new DestructibleCollection());

    /// <summary>
    /// Holder whose TryGet hands back the value and reports whether it is non-null.
    /// </summary>
    public class Tracked<T> where T : class
    {
        public T value;

        public Tracked(T value)
        {
            this.value = value;
        }

        public bool TryGet(out T result)
        {
            result = value;
            return result != null;
        }
    }
}
