// Stand-in for NGUI's touch processing: the host's entry points that touch an object.
using UnityEngine;

public partial class UICamera
{
	public static void Click(GameObject go)
	{
		if (Touch(go, true)) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}

	public static void Press(GameObject go, bool pressed)
	{
		if (Touch(go, pressed)) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	public static void Drag(GameObject go, Vector2 delta)
	{
		if (!Touch(go, false)) return;
		currentTouch.delta = delta;
		currentTouch.pos += delta;
		currentTouch.totalDelta += delta;
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	static bool Touch(GameObject go, bool begin)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		Camera cam = currentCamera;
		if (begin || currentTouch == null || currentTouch.current != go)
		{
			Vector3 p = go.transform.position;
			currentTouch = new MouseOrTouch();
			currentTouch.current = go;
			currentTouch.pos = cam != null ? cam.WorldToScreenPoint(p) : p;
		}
		currentTouch.delta = Vector2.zero;
		return true;
	}
}
