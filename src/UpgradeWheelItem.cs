/*
 * Spins one label down a wheel between two tuned positions, wrapping at the bottom, then eases it
 * onto a chosen stop and can fade its color. StartSpin sets the start, EndSpin sets the stop and
 * begins slowing, and ForceEndSpin jumps straight there; Update moves the label and messages
 * parent objects when a natural stop finishes.
 */
using UnityEngine;

public class UpgradeWheelItem : MonoBehaviour 
{
	UILabel resultLabel;
	
	string finalLabelString;
	float endPos;
	
	bool _isEnded;
	float velocity;
	bool forceEnd;

    bool changeColorOnEnd;
    Color originalColor;
	
	bool _isEnabled;
	
	/// <summary>
	/// Position along the wheel, from 0 at WheelTop to 1 at WheelBottom.
	/// </summary>
	public float lerpPos;
	
	bool _doColorLerp;
    float colorLerpTimer;

    public void SetChangeColorOnEnd()
    {
        changeColorOnEnd = true;
    }
	
	public void StartSpin(float initialLerpPos, string initialString, string endString)
	{
		lerpPos = initialLerpPos;
		
		_isEnded = false;
        forceEnd = false;
		
		velocity = Tuning.Instance.UpgradeUI_SpinVelocity;
		
		finalLabelString = endString;
		resultLabel.text = initialString;
        // Restores the color captured in Awake, undoing any earlier end-of-spin fade.
        resultLabel.color = originalColor;
		
		_isEnabled = true;
	}
	
	public void EndSpin(float endLerpPos)
	{
		_isEnded = true;
		endPos = endLerpPos;
	}

    public void ForceEndSpin()
    {
        forceEnd = true;
    }
	
	void Awake () 
	{
		resultLabel = gameObject.GetComponent<UILabel>();
		
		_isEnabled = false;

        originalColor = resultLabel.color;

        _doColorLerp = false;
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_isEnabled)
		{
			lerpPos += velocity * Time.deltaTime;
			
			if (lerpPos > 1)
			{
				// Wrapping keeps the overshoot: 1.15 becomes 0.15. The label shows the final
				// string from its first wrap on.
				lerpPos = 0 + (lerpPos - 1);
				resultLabel.text = finalLabelString;
			}

			if (_isEnded)
			{
				// Velocity shrinks each frame by the decay factor until it is held at the minimum;
				// Mathf.Max returns that exact minimum, so the equality test below can succeed.
				velocity = Mathf.Max(Tuning.Instance.UpgradeUI_SpinMinVelocity, velocity * Tuning.Instance.UpgradeUI_SpinVelocityDecay);

				// Stops only at minimum speed and within one frame's step of endPos, so the label
				// snaps onto the stop instead of stepping past it.
				if ((Mathf.Abs(lerpPos - endPos) <= velocity * Time.deltaTime) &&
				    (velocity == Tuning.Instance.UpgradeUI_SpinMinVelocity))
				{
					lerpPos = endPos;
					_isEnabled = false;
					SendMessageUpwards("EnableRings", false);

                    if (changeColorOnEnd)
                    {
                        SendMessageUpwards("StartProgressAnimation");
                        _doColorLerp = true;
                        colorLerpTimer = Time.time;
                    }
				}
			}
			
			// A forced end skips the slowdown, the messages and the color fade; endPos holds
			// whatever an earlier EndSpin set, or 0.
			if (forceEnd)
			{
				lerpPos = endPos;
				_isEnabled = false;
			}
			
			transform.localPosition = Vector3.Lerp(Tuning.Instance.UpgradeUI_WheelTop, Tuning.Instance.UpgradeUI_WheelBottom, lerpPos);
		}

        if (_doColorLerp)
        {
            // Color.Lerp clamps t, so frames past the duration show the upgrade color exactly
            // before the fade is switched off.
            float t = (Time.time - colorLerpTimer) / Tuning.Instance.UpgradeUI_ColorSwapDuration;
            resultLabel.color = Color.Lerp(originalColor, Tuning.Instance.UpgradeUI_UpgradeColor, t);

            if (t >= 1.0f)
            {
                _doColorLerp = false;
            }
        }
	}
}
