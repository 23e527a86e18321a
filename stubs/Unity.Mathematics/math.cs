// Stand-in for Unity.Mathematics: the math class of scalar and vector functions, with the library's formulas.
namespace Unity.Mathematics
{
    public static partial class math
    {
        public static float min(float x, float y) => x < y ? x : y;

        public static float max(float x, float y) => x > y ? x : y;

        public static float clamp(float x, float a, float b) => max(a, min(b, x));

        public static float pow(float x, float y) => (float)System.Math.Pow(x, y);

        public static float distance(float2 x, float2 y)
        {
            float dx = y.x - x.x;
            float dy = y.y - x.y;
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
