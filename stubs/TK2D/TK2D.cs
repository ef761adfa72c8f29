// Stand-in for 2D Toolkit: the text mesh and sprite that body labels draw with, and the font
// assets they take their glyphs from.
using UnityEngine;

public class tk2dFontData : MonoBehaviour { }

public class tk2dFont : MonoBehaviour
{
	public tk2dFontData data;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public tk2dFontData font;
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}
