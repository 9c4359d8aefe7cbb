// Stand-in for NGUI's panels: UIPanel, UIDraggablePanel, UIDragPanelContents and UIScrollBar.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }

	public Clipping clipping;
	public Vector4 clipRange;
	public bool widgetsAreStatic;
}

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
	Vector3 mStart;
	bool mMoved;

	public void MoveRelative(Vector3 relative)
	{
		if (!mMoved)
		{
			mStart = transform.localPosition;
			mMoved = true;
		}
		transform.localPosition += relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			p.clipRange = cr;
		}
	}

	public void ResetPosition()
	{
		if (mMoved) MoveRelative(mStart - transform.localPosition);
	}

	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy || UICamera.currentTouch == null) return;
		Vector2 d = UICamera.currentTouch.delta;
		MoveRelative(new Vector3(d.x * scale.x, d.y * scale.y, 0f));
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnDrag(Vector2 delta)
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (enabled && draggablePanel != null) draggablePanel.Drag();
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public UISprite background;
	public UISprite foreground;
	public OnScrollBarChange onChange;
	float mValue;

	public float scrollValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == mValue) return;
			mValue = v;
			if (onChange != null) onChange(this);
		}
	}
}
