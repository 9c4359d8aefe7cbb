// Stand-in for NGUI's UICamera: the current touch and the camera that sees the UI.
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch;
	static Camera mCamera;

	public static Camera currentCamera
	{
		get { return mCamera != null ? mCamera : Camera.main; }
		set { mCamera = value; }
	}

	void Update()
	{
		Camera cam = GetComponent<Camera>();
		if (enabled && cam != null) currentCamera = cam;
	}
}
