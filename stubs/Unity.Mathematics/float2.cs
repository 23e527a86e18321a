// Stand-in for Unity.Mathematics.float2: a pair of floats (dither amount and radius here).
namespace Unity.Mathematics
{
    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
