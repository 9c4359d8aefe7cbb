// Stand-in for NGUI's touch processing: the host's entry points that touch an object, one touch per pressed object.
using System.Collections.Generic;
using UnityEngine;

public partial class UICamera
{
	static readonly Dictionary<GameObject, MouseOrTouch> touches = new Dictionary<GameObject, MouseOrTouch>();

	public static void Click(GameObject go)
	{
		if (Touch(go, true)) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		touches.Remove(go);
	}

	public static void Press(GameObject go, bool pressed)
	{
		Host.SetMouseButton(0, pressed);
		if (Touch(go, pressed)) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		if (!pressed) touches.Remove(go);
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
		if (begin || !touches.TryGetValue(go, out currentTouch))
		{
			Vector3 p = go.transform.position;
			currentTouch = new MouseOrTouch();
			currentTouch.pos = cam != null ? cam.WorldToScreenPoint(p) : p;
			touches[go] = currentTouch;
		}
		currentTouch.delta = Vector2.zero;
		return true;
	}
}
