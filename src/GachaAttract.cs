/*
 * Cycles a sprite through a list of sprite names, advancing every cycleTime seconds while cycling
 * is enabled and more than one name is set. SetData restarts at the first name, and a null or
 * empty list clears the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaAttract : MonoBehaviour
{
	public float cycleTime = 3f;

	List<string> _items = new List<string>();
	bool _cycling;
	int _index;
	float _next;

	public void SetData(List<string> attractItemNames)
	{
		_items = attractItemNames ?? new List<string>();
		_index = 0;
		Show();
	}

	public void EnableCycling(bool enable)
	{
		if (enable != _cycling)
		{
			_cycling = enable;
			// Only a change of state restarts the countdown; calling again with the same state
			// leaves it running.
			_next = Time.time + cycleTime;
		}
	}

	void Update()
	{
		if (_cycling && _items.Count > 1 && Time.time >= _next)
		{
			_index = (_index + 1) % _items.Count;
			_next = Time.time + cycleTime;
			Show();
		}
	}

	void Show()
	{
		UISprite sprite = GetComponent<UISprite>();
		sprite.spriteName = _items.Count > 0 ? _items[_index] : string.Empty;
	}
}
