// Stand-in for NGUI's panels: UIPanel, UIDraggablePanel, UIDragPanelContents and UIScrollBar.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public bool widgetsAreStatic;
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>
	/// Moves by the raw touch delta, without NGUI's drag scale, momentum or bounds.
	/// </summary>
	public void Drag()
	{
		if (!enabled) return;
		Vector2 d = UICamera.currentTouch.delta;
		transform.localPosition += (Vector3)d;
		UIPanel p = GetComponent<UIPanel>();
		if (p == null) return;
		Vector4 c = p.clipRange;
		c.x -= d.x;
		c.y -= d.y;
		p.clipRange = c;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	void OnDrag(Vector2 delta)
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (enabled && panel != null) panel.Drag();
	}
}

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public float scrollValue;
}
