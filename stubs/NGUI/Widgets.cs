// Stand-in for NGUI's widgets: UIWidget and its sprite, label and texture kinds.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Gives null when no parent has a UIPanel; NGUI's widget finds or creates one.
	/// </summary>
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFontBase font;
	public int lineWidth;
	public int maxLineCount;
	public bool changed;

	public string processedText { get { return font != null ? font.WrapText(text, lineWidth / transform.localScale.x, maxLineCount, true, SymbolStyle.None) : text; } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
