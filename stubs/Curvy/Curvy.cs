// Stand-in for FluffyUnderware Curvy: the spline and generator components that fields hold, and the pool of generators a mesh module keeps; no mesh is built.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        List<CurvySplineSegment> m_Segments = new List<CurvySplineSegment>();

        public CurvySplineSegment GetSegment(int index)
        {
            while (m_Segments.Count <= index)
            {
                var go = new GameObject("CP" + m_Segments.Count);
                go.transform.SetParent(transform, false);
                m_Segments.Add(go.AddComponent<CurvySplineSegment>());
            }
            return m_Segments[index];
        }

        public void SetControlPoint(int index, Vector3 position) => GetSegment(index).transform.position = position;

        public void SetControlPointRelative(int index, Vector3 localPosition) => GetSegment(index).transform.localPosition = localPosition;
    }

    public class CurvySplineSegment : MonoBehaviour { }
}

namespace FluffyUnderware.Curvy.Generator
{
    public class CurvyGenerator : MonoBehaviour { }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class CreateMesh : MonoBehaviour
    {
        public FluffyUnderware.DevTools.ComponentPool<FluffyUnderware.Curvy.Generator.CurvyGenerator> PoolMesh { get; } = new FluffyUnderware.DevTools.ComponentPool<FluffyUnderware.Curvy.Generator.CurvyGenerator>();
    }

    public class CreateGameObject : MonoBehaviour { }
}

namespace FluffyUnderware.DevTools
{
    public class ComponentPool<T> where T : Component
    {
        public Pool<T> Pool { get; } = new Pool<T>();
    }

    public class Pool<T> where T : Component
    {
        readonly Stack<T> m_Free = new Stack<T>();

        public List<T> AllItems { get; } = new List<T>();

        public void Allocate(out object item)
        {
            if (m_Free.Count > 0)
            {
                item = m_Free.Pop();
                return;
            }
            T created = new GameObject(typeof(T).Name).AddComponent<T>();
            AllItems.Add(created);
            item = created;
        }

        public void Release(object item)
        {
            if (item is T t && AllItems.Contains(t) && !m_Free.Contains(t)) m_Free.Push(t);
        }
    }
}
