// Stand-in for Unity.Mathematics: the math class of scalar helpers (clamp) that files import statically.
namespace Unity.Mathematics
{
    public static partial class math
    {
        public static float clamp(float x, float a, float b)
        {
            return x < a ? a : (x > b ? b : x);
        }
    }
}
