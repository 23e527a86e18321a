// Stand-in for UnityEngine.Object: identity, names, a destroyed object equals null, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        readonly int m_InstanceId = s_NextId++;
        internal bool m_Destroyed;

        public virtual string name { get; set; } = "";

        public int GetInstanceID() => m_InstanceId;

        public override int GetHashCode() => m_InstanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = (T)Instantiate((Object)original);
            GameObjectOf(copy)?.transform.SetParent(parent, worldPositionStays);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Instantiate((Object)original);
            var go = GameObjectOf(copy);
            if (go != null)
            {
                go.transform.SetParent(parent, false);
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = GameObjectOf(original);
            if (go == null)
            {
                // MemberwiseClone is shallow, so the clone shares lists, arrays and other
                // referenced objects with the original, while Unity copies serialized fields such
                // as lists into new instances.
                var clone = (Object)original.MemberwiseCloneObject();
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<Object, Object>();
            var copy = go.CloneHierarchy(map, null);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map) (pair.Value as Component)?.RemapReferences(map);
            copy.transform.SetParent(null, false);
            copy.OnInstantiated();
            return map[original];
        }

        internal object MemberwiseCloneObject()
        {
            var clone = (Object)MemberwiseClone();
            typeof(Object).GetField(nameof(m_InstanceId), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(clone, s_NextId++);
            return clone;
        }

        static GameObject GameObjectOf(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        /// <summary>
        /// The body is empty here, so the target is not moved into the scene that survives loading,
        /// unlike Unity, where DontDestroyOnLoad keeps its root object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            foreach (var o in EngineLoop.AllObjectsOfType(typeof(T), includeInactive)) return (T)o;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in EngineLoop.AllObjectsOfType(type)) return (Object)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var list = new List<T>();
            foreach (var o in EngineLoop.AllObjectsOfType(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }

        internal virtual void OnDestroyNow() => m_Destroyed = true;
    }
}
