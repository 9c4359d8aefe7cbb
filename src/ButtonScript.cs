/*
 * Raises onButtonClick with this object on click while enabled. SetEnabled also toggles any
 * attached collider.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
	public event EB.Action<GameObject> onButtonClick;

	bool _enabled = true;

	public void SetEnabled(bool enable)
	{
		// The flag gates OnClick even when the object has no collider.
		_enabled = enable;
		Collider c = GetComponent<Collider>();
		if (c != null)
		{
			c.enabled = enable;
		}
	}

	void OnClick()
	{
		if (_enabled && onButtonClick != null)
		{
			onButtonClick(gameObject);
		}
	}
}
