// Stand-in for Unity.Mathematics: the math class that files import statically; no member of it is called yet.
namespace Unity.Mathematics
{
    public static partial class math { }
}
