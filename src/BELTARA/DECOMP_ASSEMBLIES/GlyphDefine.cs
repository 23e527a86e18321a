using System;

[Serializable]
public struct GlyphDefine
{
	public int elementId;

	public string glyphName;
}
