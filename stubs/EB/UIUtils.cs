// Stand-in for EB.UIUtils: NGUI label and tint helpers.
using UnityEngine;

namespace EB
{
	public static class UIUtils
	{
		public static void SetLabelContents(GameObject labelObject, string text)
		{
			var label = Util.FindComponent<UILabel>(labelObject);
			if (label != null) label.text = Localizer.GetString(text);
		}

		public static void SetLabelContents(GameObject root, string childName, string textOrId)
		{
			SetLabelContents(Util.GetObjectExactMatch(root, childName), textOrId);
		}

		public static void AssignTextAndResize(UILabel label, string text, Vector3 defaultScale)
		{
			if (label == null) return;
			label.text = text;
			label.transform.localScale = defaultScale;
			float width = GetLabelTextSize(label).x;
			if (label.lineWidth > 0 && width > label.lineWidth)
			{
				label.transform.localScale = defaultScale * (label.lineWidth / width);
			}
		}

		public static void ApplyTints(GameObject root, string childName, Color color)
		{
			foreach (var w in Util.FindAllComponents<UIWidget>(Util.GetObjectExactMatch(root, childName)))
			{
				w.color = color;
			}
		}

		public static Vector2 GetLabelTextSize(UILabel label)
		{
			if (label.font == null) return Vector2.zero;
			Vector2 size = label.font.CalculatePrintedSize(label.text, true, SymbolStyle.None);
			Vector3 scale = label.transform.localScale;
			return new Vector2(size.x * scale.x, size.y * scale.y);
		}
	}
}
