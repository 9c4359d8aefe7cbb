// Stand-in for NGUI's NGUITools helpers and its BetterList.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AddChild here leaves the new object on the prefab's layer, while NGUI's AddChild also puts it on
/// the parent's layer.
/// </summary>
public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static int RandomRange(int min, int max)
	{
		return min == max ? min : Random.Range(min, max + 1);
	}

	public static string EncodeColor(Color c)
	{
		return ((Byte(c.r) << 16) | (Byte(c.g) << 8) | Byte(c.b)).ToString("X6");
	}

	static int Byte(float f)
	{
		return Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255);
	}

	public static Color ParseColor(string text, int offset)
	{
		return new Color(Hex(text, offset) / 255f, Hex(text, offset + 2) / 255f, Hex(text, offset + 4) / 255f);
	}

	static int Hex(string text, int i)
	{
		return (Digit(text[i]) << 4) | Digit(text[i + 1]);
	}

	static int Digit(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0;
	}

	public static int ParseSymbol(string text, int index, List<Color> colors)
	{
		int n = text.Length;
		if (index + 2 >= n || text[index] != '[') return 0;
		if (text[index + 1] == '-')
		{
			if (text[index + 2] != ']') return 0;
			if (colors != null && colors.Count > 1) colors.RemoveAt(colors.Count - 1);
			return 3;
		}
		if (index + 7 >= n || text[index + 7] != ']') return 0;
		Color c = ParseColor(text, index + 1);
		if (EncodeColor(c) != text.Substring(index + 1, 6).ToUpper()) return 0;
		if (colors != null)
		{
			c.a = colors.Count > 0 ? colors[colors.Count - 1].a : 1f;
			colors.Add(c);
		}
		return 8;
	}

	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		for (int i = 0; i < text.Length; )
		{
			int n = ParseSymbol(text, i, null);
			if (n > 0) text = text.Remove(i, n);
			else ++i;
		}
		return text;
	}
}

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 32 : size * 2);
		buffer[size++] = item;
	}

	public void Clear()
	{
		size = 0;
	}

	public T[] ToArray()
	{
		T[] a = new T[size];
		if (size > 0) System.Array.Copy(buffer, a, size);
		return a;
	}
}
