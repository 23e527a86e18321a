// Stand-in for UnityEngine.U2D.SpriteAtlas: an atlas of named sprites; no atlas asset is loaded here, so it holds none.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name) => m_Sprites.TryGetValue(name, out var sprite) ? sprite : null;
    }
}
