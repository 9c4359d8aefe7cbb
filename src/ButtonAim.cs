/*
 * Turns a draggable on-screen aim knob, or the gamepad aim stick, into aim input for the player's
 * PlayerControlByGUI. Touch press and drag store a knob offset clamped to the aim circle's radius,
 * which is half its x scale. Update moves the knob there, normalizes it to 0..1, applies a start
 * threshold with hysteresis and passes the rescaled vector to InputAim. Crossing the threshold
 * starts aiming, releasing the touch or pressing fire ends it, and falling below half the
 * threshold cancels it. Nothing runs until OnPlayerReady has called Init and found the player
 * control.
 */
using UnityEngine;

public class ButtonAim : MonoBehaviour 
{
	private const string _aimCircleName = "SlicedSprite (aim_circle)";
	
	private PlayerControlByGUI _playerControl;
	private Vector3 originalPosition;
	private float lastAngle = 0.0f;
	private bool isInit=false;
	private bool _down=false;
	private UISlicedSprite _aimCircle;
	
	public GameObject EquipWeaponLabel = null;
	public bool ShouldShowEquipWeaponLabel = false;
	
	private UISprite _sprite;

	void Awake()
	{
		isInit = false;
		// Looks two parents up for a child whose name matches _aimCircleName exactly.
		_aimCircle = EB.Util.GetObjectExactMatch(transform.parent.transform.parent.gameObject, _aimCircleName).GetComponent<UISlicedSprite>();

		if (_aimCircle == null)
		{
			Debug.LogError("Aim circle not found - using hardcoded (and potentially incorrect) scale instead");
		}
	}
	
	private Vector3 AimCircleScale 
	{
		get
		{
			if (_aimCircle != null)
			{
				return _aimCircle.transform.localScale;
			}
			else
			{
				// Fallback scale gives a radius of 100 when the circle is missing.
				return new Vector3(200,200,200);
			}
		}
	}
	
	private bool _active = false;
	private Vector2 _pressedPos;
	private Vector3 _clampedPosition;
	private bool _enabled = true;

	bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			// Set every frame from CanAim; while disabled, each frame clears _down and calls
			// InputCancelAim, and re-enabling from disabled snaps the knob to local zero rather
			// than to originalPosition.
			if (value)
			{
				if (!_enabled)
				{
					transform.localPosition = Vector3.zero;
				}
			}
			else
			{
				_down = false;
				
				_playerControl.InputCancelAim();
			}
			
			_enabled = value;
	
			// Show equip weapon labels only during gameplay and not Tutorial
			if (EquipWeaponLabel != null)
			{
				bool shouldShow = !GameAttributes.IsTutorialGameMode();
				shouldShow &= ShouldShowEquipWeaponLabel;
					
				EquipWeaponLabel.SetActive(shouldShow);
			}
		}
	}
	
	private void OnPlayerReady()
	{
		if (!isInit) 
		{
			Init();
		}
	}

	void ResetAim()
	{
		_down = false;
		transform.localPosition = originalPosition;
		
        _playerControl.InputCancelAim();
	}
	
	void Update()
	{
		// Also keeps Update from running before Init, since _sprite and originalPosition are
		// assigned there.
		if (_playerControl == null) return;
		
		Enabled = _playerControl.CanAim;
		
		//HACK, because sometimes the object is re-enabled through the code, but we don't get informed
		_sprite.gameObject.SetActive(Enabled);
		if (Enabled && !_sprite.enabled) 
		{
			_sprite.enabled = true;
		}

		var joystickDelta = (Vector3)VelbetraGamepad.Instance.GetAim();
		if(joystickDelta.magnitude > 0.0f)
		{
			// Stick direction is scaled to the circle radius, e.g. stick (1,0) with x scale 200
			// puts the knob at (100,0,0).
			_clampedPosition = joystickDelta * AimCircleScale.x * 0.5f;
			_down = true;
		}
		
		if (!_down)
		{		
			// Don't move the sprite like this during active-aiming-phase, it only confuses the player at this point
			if(!_playerControl.PostActivationAiming)
			{
				transform.localPosition = originalPosition;
			}
		}
		else
		{
			// With a threshold of 0.2, a normalized length above 0.2 starts aiming and it stays
			// active until the length drops under 0.1; the gap keeps the state from flickering
			// near the edge.
			float minPowerActivationRadius = Tuning.Instance.Control_MinPowerActivationDeflection;
			
			transform.localPosition = _clampedPosition;
			
			Vector3 normalized = NormalizedPosition(_clampedPosition);
			
			
			
			float magnitude = normalized.magnitude;
			if (!Active && magnitude > minPowerActivationRadius)  
			{
				Active = true;
			}
			else if (Active && magnitude < minPowerActivationRadius * 0.5f)
			{
				Active = false;
			}
			
			// Maps threshold..1 onto 0..1, e.g. threshold 0.2 and magnitude 0.6 give (0.6 - 0.2) /
			// 0.8 = 0.5; anything under the threshold gives 0.
			float powerMagnitude = Mathf.Max(magnitude - minPowerActivationRadius, 0.0f) / (1.0f - minPowerActivationRadius);
			
			// Rescales the direction to powerMagnitude. A magnitude of 0 leaves the zero vector.
			normalized *= magnitude > 0.0f ? powerMagnitude / magnitude : 0.0f;

			_playerControl.InputAim(normalized);
		}
		
		if (Active)
		{
			_aimCircle.color = Color.red;
		}
		else
		{
			_aimCircle.color = Color.cyan;
		}
		
		// Fire on the gamepad ends aiming whether or not Active is set.
		if(VelbetraGamepad.Instance.FirePressed())
		{
			_playerControl.InputEndAim();
		}
	}

	private bool Active
	{
		get
		{
			return _active;
		}
		set
		{
			// Acts only on edges: becoming active calls InputStartAim, and becoming inactive calls
			// InputCancelAim only while still pressed. OnPress clears _down and sends InputEndAim
			// before setting Active false, so a release is not followed by a cancel.
			if (value != _active)
			{
				// Rising-edge, pass-through for Gamepad
				if(value == true)
				{
					_playerControl.InputStartAim();
				}
				else
				{
					if(_down)
					{
						_playerControl.InputCancelAim();
					}
				}

				_active = value;
			}
		}
	}
	
	private void Init()
	{
		var playerObject = LevelData.Instance.GetPlayerObject();
		if (playerObject != null)
		{
			_playerControl = playerObject.GetComponent<PlayerControlByGUI>();
		}
		
		originalPosition = transform.localPosition;
		_sprite = GetComponentInChildren<UISprite>();
		isInit = true;
	}

	private void OnPress(bool isDown)
	{
		if (_playerControl == null) return;

		_down = isDown;
		if (_down)
		{
			// Stores the knob's current offset so drag deltas add to where the knob already sits.
			_pressedPos = transform.localPosition;
		}
		else
		{
			if (Enabled && Active)
			{
				_playerControl.InputEndAim();
			}

			Active = false;
		}
		// Recomputed on both press and release so _clampedPosition matches the latest touch.
		_clampedPosition = ClampedPosition();
	}

	private Vector3 ClampedPosition ()
	{
		// Example with radius 100: pressed at (20,0) and dragged (130,0) gives length 150, clamped
		// to (100,0,0); the direction is kept and only the length is capped.
		Vector3 deltaWithInitialOffset = UICamera.currentTouch.totalDelta + _pressedPos;
		float magnitude = deltaWithInitialOffset.magnitude;
		deltaWithInitialOffset.Normalize();
		
		magnitude = Mathf.Min(magnitude, AimCircleScale.x * 0.5f);
		return deltaWithInitialOffset * magnitude;
	}

	private Vector3 NormalizedPosition(Vector3 clampedPosition)
	{
		// Divides by the radius, so a knob on the rim has length 1 and one at the centre has
		// length 0.
		return clampedPosition / (AimCircleScale.x * 0.5f);
	}
	
	private void OnDrag(Vector2 delta)
	{
		if (_playerControl == null) return;

		_clampedPosition = ClampedPosition();
	}
}
