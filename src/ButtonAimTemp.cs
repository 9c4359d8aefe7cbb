/*
 * Drives an on-screen aim stick: each frame it takes the gamepad aim stick or the last touch-drag
 * offset, moves the knob there, and sends a dead-zone-rescaled aim vector to PlayerControlByGUI.
 * OnPress and OnDrag store a clamped offset in _clampedPosition, and Update reads it; a deflected
 * gamepad stick overwrites that offset and sets _down. Update, OnPress and OnDrag all return early
 * until OnPlayerReady has run Init and found the player control. The Active property raises start
 * and cancel aim events only when it changes, and its value also turns the aim circle red or cyan.
 */
using UnityEngine;
using EB;

public class ButtonAimTemp : MonoBehaviour
{
    private const string _aimCircleName = "SlicedSprite (aim_circle)";
    private PlayerControlByGUI _playerControl;
	private Vector3 originalPosition;
	private float lastAngle;
	private bool isInit;
	
	private bool _enabled = true;
	/// <summary>
	/// Update assigns this every frame from CanAim, so a false value clears _down and calls
	/// InputCancelAim on every such frame, not only when it changes. Switching from off to on puts
	/// the knob at the zero position rather than at originalPosition. The equip label shows only
	/// outside tutorial mode and when ShouldShowEquipWeaponLabel is set.
	/// </summary>
	private bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			if( value )
			{
				if( !_enabled )
				{
					// Reset position
					transform.localPosition = Vector3.zero;
				}
			}
			else
			{
				_down = false;
				_playerControl.InputCancelAim();
			}
			_enabled = value;
            if (EquipWeaponLabel != null)
		    {
                bool shouldShow = !GameAttributes.IsTutorialGameMode();
                shouldShow &= ShouldShowEquipWeaponLabel;
                EquipWeaponLabel.SetActive(shouldShow);
		    }
		}
	}

    private void Awake()
    {
		isInit = false;

        // The circle is looked up by exact name under this object's grandparent. Its x scale
        // serves as the circle's diameter in all the clamping and normalising maths.
        _aimCircle = Util.GetObjectExactMatch(transform.parent.transform.parent.gameObject, _aimCircleName).GetComponent<UISlicedSprite>();
        if (_aimCircle == null)
        {
            UnityEngine.Debug.LogError("Aim circle not found - using hardcoded (and potentially incorrect) scale instead");
        }
    }

    UISlicedSprite _aimCircle;

    /// <summary>
    /// Without a circle the fallback of 200 on each axis gives a radius of 100 for clamping and
    /// normalising.
    /// </summary>
    Vector3 AimCircleScale
    {
        get
        {
            if (_aimCircle != null)
            {
                return _aimCircle.transform.localScale;
            }
            return new Vector3(200f, 200f, 200f);
        }
    }

    void OnPlayerReady()
	{
		if( !isInit ) Init();
	}

	void ResetAim()
	{
		_down = false;
		transform.localPosition = originalPosition;
		_playerControl.InputCancelAim();
	}

	public GameObject EquipWeaponLabel;
	public bool ShouldShowEquipWeaponLabel;
	
	void Update( )
	{
		if( _playerControl == null )
		{
			return;
		}
		Enabled = _playerControl.CanAim;
        _sprite.gameObject.SetActive(Enabled);
        if (Enabled && !_sprite.enabled)
        {
            _sprite.enabled = true; 
        }
        // A deflected stick overrides touch input. The stick vector is scaled by the circle
        // radius: stick (0.5, 0) with scale 200 puts the knob at (50, 0). Nothing here clears
        // _down when the stick comes back to rest; only OnPress(false), ResetAim or the Enabled
        // setter clear it.
        Vector3 stickPosition = VelbetraGamepad.Instance.GetAim();
        if (stickPosition.magnitude > 0f)
        {
            _clampedPosition = stickPosition * AimCircleScale.x * 0.5f;
            _down = true;
        }
        if( !_down )
		{
			// When nothing is pressed, the knob snaps back to its rest position unless
			// PostActivationAiming holds it where it was.
			if( !_playerControl.PostActivationAiming )
			{
				// Reset Position
				transform.localPosition = originalPosition;
			}
		}
		else
		{
			float minDeflection = Tuning.Instance.Control_MinPowerActivationDeflection;
			
			transform.localPosition = _clampedPosition;
			Vector3 deltaNormalized = NormalizedPosition(_clampedPosition);
			float deltaMagnitude = deltaNormalized.magnitude;
			
			// Hysteresis result in snappier locking onto a direction
			if( !Active && deltaMagnitude > minDeflection )
			{
				Active = true;
			}
			else if( Active && deltaMagnitude < minDeflection * 0.5f )
			{
				// Activation and release use different thresholds. With minDeflection 0.4, aiming
				// starts above 0.4 but stops only below 0.2, so small wobble near the edge does
				// not toggle it.
				Active = false;
			}
			
			// Strength is rescaled so the dead zone edge is 0 and the rim is 1; with minDeflection
			// 0.4 and deflection 0.7 the result is 0.5. A deltaMagnitude of 0 leaves the zero vector.
			float mag = Mathf.Max(deltaMagnitude - minDeflection, 0f) / (1.0f-minDeflection);
			deltaNormalized *= deltaMagnitude > 0f ? mag / deltaMagnitude : 0f;
			
			_playerControl.InputAim(deltaNormalized);
		}

        if (Active)
        {
            _aimCircle.color = Color.red;
        }
        else
        {
            _aimCircle.color = Color.cyan;
        }

        // A fire press ends the aim whether or not Active is set.
        if (VelbetraGamepad.Instance.FirePressed())
        {
            _playerControl.InputEndAim();
        }
	}
	
    private bool _active = false;
    /// <summary>
    /// Becoming true fires InputStartAim. Becoming false cancels only while still pressed. On
    /// release, OnPress clears _down first, so the player receives InputEndAim and no cancel.
    /// </summary>
    private bool Active {
        get {
            return _active;
        }
        set {
            if (value != _active) {
                if (value == true) {
                    _playerControl.InputStartAim();
                } else if (_down) {
                    _playerControl.InputCancelAim();
                }
                _active = value;
            }
        }
    }
    
	/// <summary>
	/// Init records the knob's rest position and sprite, and marks itself done even when no player
	/// object was found.
	/// </summary>
	void Init()
	{
        GameObject player = LevelData.Instance.GetPlayerObject();

        if (player != null)
        {
            _playerControl = player.GetComponent<PlayerControlByGUI>();
        }

		originalPosition = transform.localPosition;
		_sprite = GetComponentInChildren<UISprite>();
		isInit = true;
	}

    UISprite _sprite;
	bool _down = false;

	Vector2 _pressedPos = Vector2.zero;
	
	Vector3 _clampedPosition;
	
	/// <summary>
	/// A press records the knob's current local position as the drag origin. A release ends the aim
	/// if it is active and then clears Active. Both cases recompute the clamped offset from the
	/// current touch.
	/// </summary>
	void OnPress( bool isDown )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		_down = isDown;
		if( _down )
		{
			Vector3 v = transform.localPosition;
			
			_pressedPos.x = v.x;
			_pressedPos.y = v.y;
		}
		else
		{
			if( Enabled && Active )
			{
				_playerControl.InputEndAim();
			}
			Active = false;
		}
		
		_clampedPosition = ClampedPosition();
	}

    /// <summary>
    /// Adds the touch's total drag to the press origin and limits the length to the circle radius.
    /// For example, origin (0, 0), drag (300, 0) and scale 200 give (100, 0). A zero vector stays
    /// zero after Normalize.
    /// </summary>
    Vector3 ClampedPosition()
	{
		// Find direcction of the aim and clamp its magnitude somewhere nice around 100.
		Vector3 deltaScrolled = UICamera.currentTouch.totalDelta;
		
		deltaScrolled.x += _pressedPos.x;
		deltaScrolled.y += _pressedPos.y;
		
		float mag = deltaScrolled.magnitude;
		deltaScrolled.Normalize();
		mag = Mathf.Min(mag, AimCircleScale.x * 0.5f);
		
		Vector3 clamped = deltaScrolled * mag;
		
		return clamped;
	}

    /// <summary>
    /// Divides by the radius so the rim maps to length 1: (100, 0) with scale 200 becomes (1, 0).
    /// </summary>
    Vector3 NormalizedPosition(Vector3 clampedPosition)
	{
        return clampedPosition / (AimCircleScale.x * 0.5f);
	}
	
	/// <summary>
	/// The delta argument is ignored. The offset is rebuilt from the touch's accumulated
	/// totalDelta.
	/// </summary>
	void OnDrag( Vector2 delta )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		_clampedPosition = ClampedPosition();
	}
}
