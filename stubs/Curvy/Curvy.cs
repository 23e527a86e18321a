// Stand-in for FluffyUnderware Curvy: the spline and generator components that fields hold; no mesh is built.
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
    public class CreateMesh : MonoBehaviour { }

    public class CreateGameObject : MonoBehaviour { }
}

namespace FluffyUnderware.DevTools
{
    public class PrefabPool : MonoBehaviour { }
}
