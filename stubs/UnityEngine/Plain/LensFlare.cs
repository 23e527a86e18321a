// Stand-in for UnityEngine.LensFlare: a flare component; nothing is drawn, its brightness keeps what is set.
namespace UnityEngine
{
    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }
}
