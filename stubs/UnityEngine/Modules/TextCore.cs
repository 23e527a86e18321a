// Stand-in for UnityEngine.TextCore: the metrics and the rectangle of a font glyph, plain data.
namespace UnityEngine.TextCore
{
    public struct GlyphMetrics
    {
    }

    public struct GlyphRect
    {
    }
}
