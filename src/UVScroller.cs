/*
 * Scrolls this renderer's main texture along the chosen axes at scrollSpeed cycles per second, on
 * the renderer's own material instance. The axis flags are read only in Start.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
	public float scrollSpeed = 0.1f;
	public bool ScrollX;
	public bool ScrollY = true;
	
	private Material _material;
	private Vector2 _offset;
	
	void Start()
	{
		if (!renderer)
		{
			return;
		}

		_material = renderer.material;
		UpdateOffset();
	}
	
	void UpdateOffset()
	{
		_offset = new Vector2();
		if (ScrollX)
		{
			_offset.x = 1.0f;
		}
		if (ScrollY)
		{
			_offset.y = 1;
		}		
	}
	
	public void Update() 
	{
		if (!_material)
		{
			return;		
		}

		// The fractional part keeps the offset between 0 and 1: speed 0.1 at 12 seconds gives 1.2
		// % 1 = 0.2.
		_material.mainTextureOffset = _offset * ((Time.timeSinceLevelLoad * scrollSpeed) % 1);
	}
}
