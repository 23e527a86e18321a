// Stand-in for FluffyUnderware Curvy: the spline and generator components that fields hold; no mesh is built.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour { }

    public class CurvySplineSegment : MonoBehaviour { }
}

namespace FluffyUnderware.Curvy.Generator
{
    public class CurvyGenerator : MonoBehaviour { }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class CreateMesh : MonoBehaviour { }
}
