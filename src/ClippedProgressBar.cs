/*
 * Shows a 0–1 value by shrinking the width of a panel clip rectangle captured in Awake.
 * SetValueImmediate applies a value at once and cancels any animation. SetValueAnimated lerps from
 * the current value over animationTime seconds and calls its callback once at the end. A negative
 * _time means no animation is running.
 */
using UnityEngine;

public class ClippedProgressBar : MonoBehaviour
{
	public float animationTime = 0.5f;

	UIPanel _panel;
	Vector4 _fullClip;
	float _value;
	float _from;
	float _to;
	float _time = -1f;
	EB.Action _done;

	void Awake()
	{
		_panel = EB.Util.FindComponent<UIPanel>(gameObject);
		_fullClip = _panel.clipRange;
	}

	public void SetValueImmediate(float value)
	{
		_time = -1f;
		_done = null;
		Apply(value);
	}

	public void SetValueAnimated(float value, EB.Action done)
	{
		_from = _value;
		_to = value;
		_time = 0f;
		_done = done;
	}

	public float GetValuePerPixel()
	{
		// Gives the value covered by one pixel of full width, or 0 when the full clip is empty.
		return _fullClip.z > 0f ? 1f / _fullClip.z : 0f;
	}

	public void UpdateClipRange()
	{
		_fullClip = _panel.clipRange;
		Apply(_value);
	}

	void Apply(float value)
	{
		_value = Mathf.Clamp01(value);
		Vector4 clip = _fullClip;
		clip.z = _fullClip.z * _value;
		// Keeps the left edge fixed. For example, with a full width of 200 centred at 0 and a
		// value of 0.25, the width becomes 50 and the centre moves to -75, spanning -100 to -50.
		clip.x = _fullClip.x - (_fullClip.z - clip.z) / 2f;
		_panel.clipRange = clip;
	}

	void Update()
	{
		if (_time < 0f)
		{
			return;
		}
		_time = Mathf.Min(1f, _time + Time.deltaTime / animationTime);
		Apply(Mathf.Lerp(_from, _to, _time));
		if (_time >= 1f)
		{
			_time = -1f;
			// The callback is cleared before it runs, so a callback that starts a new animation
			// keeps its own new callback.
			EB.Action done = _done;
			_done = null;
			if (done != null)
			{
				done();
			}
		}
	}
}
