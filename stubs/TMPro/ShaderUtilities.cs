// Stand-in for TMPro.ShaderUtilities: the ids of the text shader's properties.
using UnityEngine;

namespace TMPro
{
    public static class ShaderUtilities
    {
        public static int ID_ScaleRatioA = Shader.PropertyToID("_ScaleRatioA");
        public static int ID_FaceDilate = Shader.PropertyToID("_FaceDilate");
    }
}
