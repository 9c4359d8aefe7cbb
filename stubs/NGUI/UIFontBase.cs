// Stand-in for EB's NGUI font base (UIFontBase, UIFont.EndLine) and NGUI's text enums.
using System.Text;
using UnityEngine;

public enum SymbolStyle { None, Uncolored, Colored }

public enum Alignment { Left, Center, Right }

public abstract class UIFontBase : MonoBehaviour
{
	public abstract Material material { get; set; }
	public abstract float pixelSize { get; set; }
	public abstract int size { get; }

	public abstract Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle);
	public abstract void Print(string text, Color32 color, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, bool encoding, SymbolStyle symbolStyle, Alignment alignment, int lineWidth, bool premultiply);
	public abstract string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle);
	public abstract string GetEndOfLineThatFits(string text, float maxWidth, bool encoding, SymbolStyle symbolStyle);

	public virtual bool References(UIFontBase font)
	{
		return font != null && font == this;
	}

	public void MarkAsDirty()
	{
		foreach (UILabel l in FindObjectsOfType(typeof(UILabel)))
			if (l.font != null && l.font.References(this)) l.changed = true;
	}
}

public static class UIFont
{
	public static void EndLine(ref StringBuilder s)
	{
		int i = s.Length - 1;
		if (i >= 0 && s[i] == ' ') s[i] = '\n';
		else s.Append('\n');
	}
}
