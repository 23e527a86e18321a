// Stand-in for Unity.Mathematics.float2: a pair of floats (dither amount and radius, ground positions here), made from a Vector2 as the library allows.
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
