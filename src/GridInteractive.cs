/*
 * Clears a drag flag on press, sets it on drag, and sends OnItemSelected upward with this object
 * on click.
 */
using UnityEngine;

public class GridInteractive : MonoBehaviour {
	protected bool isDrag = false;

	protected void OnDrag(Vector2 delta)
	{
		isDrag = true;
	}

	protected void OnPress(bool down)
	{
		isDrag = false;
	}
	
	protected void OnClick()
	{
		SendMessageUpwards("OnItemSelected", gameObject);
	}
}
