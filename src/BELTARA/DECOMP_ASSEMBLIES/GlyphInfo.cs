using UnityEngine;

public class GlyphInfo
{
	public Sprite sprite;

	public string controllerName;

	public string glyphName;
}
