// The engine stand-in's own entry, not a Unity API: it keeps the live objects, calls the MonoBehaviour
// messages when the engine would (FixedUpdate at the fixed time step), and runs one frame per RunFrame call. The host and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal enum Phase { Start, Update, EndOfFrame }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Action> s_EndOfFrame = new List<Action>();
        static float s_FixedTime;

        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] of the assembly whose load type is in the given set, in the engine's order.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly, params RuntimeInitializeLoadType[] loadTypes)
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            foreach (var type in assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attr != null && loadTypes.Contains(attr.loadType)) methods.Add((attr.loadType, m));
                }
            foreach (var (_, m) in methods.OrderBy(p => p.Item1 switch
                     {
                         RuntimeInitializeLoadType.SubsystemRegistration => 0,
                         RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
                         RuntimeInitializeLoadType.BeforeSplashScreen => 2,
                         RuntimeInitializeLoadType.BeforeSceneLoad => 3,
                         _ => 4
                     }))
                m.Invoke(null, null);
        }

        /// <summary>Runs one frame: Start for new behaviours, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (var b in LiveBehaviours()) CallStart(b);
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
                foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.m_Started) Send(b, "FixedUpdate");
            foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.m_Started) Send(b, "Update");
            foreach (var b in LiveBehaviours())
                foreach (var c in b.m_Coroutines.ToArray()) if (b.gameObject.activeInHierarchy) c.Step(Phase.Update);
            SceneManagement.SceneManager.Advance();
            foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.m_Started) Send(b, "LateUpdate");
            foreach (var b in LiveBehaviours())
                foreach (var c in b.m_Coroutines.ToArray()) if (b.gameObject.activeInHierarchy) c.Step(Phase.EndOfFrame);
            foreach (var a in s_EndOfFrame.ToArray()) a();
            s_EndOfFrame.Clear();
            ProcessDestroys();
        }

        /// <summary>Destroys every object and forgets pending work, as a fresh start of the player would (PlayerPrefs read back from their file).</summary>
        public static void Reset()
        {
            foreach (var go in s_GameObjects.ToArray()) DestroyNow(go);
            s_GameObjects.Clear();
            s_PendingDestroy.Clear();
            s_EndOfFrame.Clear();
            s_FixedTime = 0f;
            Time.Reset();
            PlayerPrefs.Load();
            SceneManagement.SceneManager.Reset();
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
            }
            return list;
        }

        internal static IEnumerable<GameObject> AllGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed).ToArray();

        internal static IEnumerable<Object> AllObjectsOfType(Type type, bool includeInactive = false)
        {
            foreach (var go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Register(GameObject go) => s_GameObjects.Add(go);

        internal static MethodInfo Message(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            s_Messages[(type, name)] = m;
            return m;
        }

        internal static object Send(Object c, string message)
        {
            var m = Message(c.GetType(), message);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void CallStart(MonoBehaviour b)
        {
            if (b.m_Started || !b.isActiveAndEnabled) return;
            b.m_Started = true;
            if (Send(b, "Start") is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
        }

        static void Awaken(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed) return;
            c.m_Awoken = true;
            if (c is MonoBehaviour) Send(c, "Awake");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            Awaken(c);
            if (c is MonoBehaviour mb && mb.enabled && !c.m_Destroyed) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            var comps = go.m_Components.ToArray();
            if (active)
            {
                foreach (var c in comps)
                {
                    if (!go.activeInHierarchy) return;
                    Awaken(c);
                    if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed) Send(mb, "OnEnable");
                }
            }
            else
            {
                foreach (var c in comps)
                    if (c is MonoBehaviour mb && mb.enabled && mb.m_Awoken)
                    {
                        mb.StopAllCoroutines();
                        Send(mb, "OnDisable");
                    }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled)
            {
                Awaken(mb);
                Send(mb, "OnEnable");
            }
            else Send(mb, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add((obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            var due = s_PendingDestroy.Where(p => p.time <= Time.time).ToList();
            s_PendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var (obj, _) in due) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.m_Components.ToArray()) DestroyComponent(c, active);
                go.transform.parent?.RemoveChild(go.transform);
                s_GameObjects.Remove(go);
                go.OnDestroyNow();
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.OnDestroyNow();
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (active && mb.enabled && mb.m_Awoken) Send(mb, "OnDisable");
                if (mb.m_Awoken) Send(mb, "OnDestroy");
            }
            c.OnDestroyNow();
        }
    }
}
