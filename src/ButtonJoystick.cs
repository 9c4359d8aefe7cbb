/*
 * Virtual movement stick that turns touch drags or gamepad movement into move, jump, drop and
 * move-direction calls on PlayerControlByGUI. OnPress records where the touch began, and OnDrag
 * stores the pixel offset from it in _delta. Each frame Update clamps that offset, normalises it
 * against the move-circle radius and passes it to ProcessTouch, whose hysteresis flags decide
 * which player inputs fire. Gamepad deflection above 0.35 replaces the touch offset for that
 * frame, and the stick state is reset once when the deflection falls back. Start loads the angle
 * thresholds from Tuning as sines of degree values, which are compared with the y of the unit
 * direction.
 */
using UnityEngine;
using EB;

public class ButtonJoystick : MonoBehaviour
{
    private PlayerControlByGUI _playerControl;
	private Vector2 _pressAt = Vector2.zero;
	private Vector2 _delta = Vector2.zero;
	private bool _down = false;
	private bool _usingJoystick = false;
	private bool _moving = false;
	private bool _jumping = false;
	private bool _dropping = false;

    private const string _moveCircleName = "SlicedSprite (aim_circle)";
    private UISlicedSprite _moveCircle;

    /// <summary>
    /// The defaults are sines (0.866 ≈ sin 60°, 0.707 ≈ sin 45°, 0.5 = sin 30°), the same form
    /// Start writes from Tuning. Deflections are fractions of the circle radius.
    /// </summary>
    private float _stopMovingMinAngle = 0.866f;
    private float _stopMovingMinDeflection = 0.5f;
    private float _startMovingMaxAngle = 0.707f;
    private float _startMovingMinDeflection = 0.25f;

    private float _stopJumpingMaxAngle = 0.5f;
    private float _stopJumpingMaxDeflection = 0.25f;

    private float _startJumpingMinAngle = 0.707f;
    private float _startJumpingMinDeflection = 0.5f;
    private Vector3 originalPosition;
    private bool isInit;
    private Transform joystickButton;
    private UISprite _sprite;
    private GameObject[] _diskSprites;

    public float maxDeflection = 100f;
	public float minDeflection = 30f;
	private bool _enabled = true;
    private Vector3 _clampedPosition;

    void Awake()
    {
        isInit = false;
        // The knob child is found by exact name, and its local position is what moves with the
        // input.
        GameObject joystickButtonObj = Util.GetObjectExactMatch(this.gameObject, "ButtonJoystick");
        joystickButton = joystickButtonObj.transform;
        _sprite = joystickButton.GetComponentInChildren<UISprite>();
        _diskSprites = Util.GetObjects(this.gameObject, "hud_joystick_disk");

        GameObject Buttons = transform.parent.transform.parent.gameObject;
        EB.Debug.Log("BUTTON ROOT = " + Buttons.name);
        // The move circle is found under the grandparent. Its x scale is treated as the diameter.
        _moveCircle = Util.GetObjectExactMatch(Buttons, _moveCircleName).GetComponent<UISlicedSprite>();
        if (_moveCircle == null)
        {
            UnityEngine.Debug.LogError("Aim circle not found - using hardcoded (and potentially incorrect) scale instead");
        }

    }

    void OnPlayerReady()
	{
        if (!isInit)
        {
            Init();
        }
	}

	void Init()
	{
        GameObject player = LevelData.Instance.GetPlayerObject();

        if (player != null)
        {
            _playerControl = player.GetComponent<PlayerControlByGUI>();
        }

        originalPosition = joystickButton.localPosition;

        isInit = true;
	}
     
    void Start () 
	{
        BoxCollider joystickCol = GetComponent<BoxCollider>();
        
        // Storing the sine lets ProcessTouch compare it directly with dir.y. A tuned 60° becomes
        // 0.866, so stopping movement needs a direction within 30° of straight up.
        _stopMovingMinAngle = Mathf.Sin(Tuning.Instance.Control_StopMovingMinAngle * Mathf.Deg2Rad);
        _stopMovingMinDeflection = Tuning.Instance.Control_StopMovingMinDeflection;

        _startMovingMaxAngle = Mathf.Sin(Tuning.Instance.Control_StartMovingMaxAngle * Mathf.Deg2Rad);
        _startMovingMinDeflection = Tuning.Instance.Control_StartMovingMinDeflection;

        _stopJumpingMaxAngle = Mathf.Sin(Tuning.Instance.Control_StopJumpingMaxAngle * Mathf.Deg2Rad);
        _stopJumpingMaxDeflection = Tuning.Instance.Control_StopJumpingMaxDeflection;

        _startJumpingMinAngle = Mathf.Sin(Tuning.Instance.Control_StartJumpingMinAngle * Mathf.Deg2Rad);
        _startJumpingMinDeflection = Tuning.Instance.Control_StartJumpingMinDeflection;
    }
    /// <summary>
    /// The argument is overwritten, so every call hides all disk sprites whatever CanMove is.
    /// </summary>
    void ShowDisk(bool show)
    {
        show = false;
        foreach (GameObject go in _diskSprites)
        {
            NGUITools.SetActive(go, show);
        }
    }
	void Update()
	{
		if( _playerControl == null )
		{
			return;
		}

        // Knob visibility follows CanMove only when DebugSettings.JoystickLeft is set. Otherwise
        // _enabled keeps its initial true.
        if (DebugSettings.JoystickLeft && _enabled != _playerControl.CanMove)
        {
            _enabled = _playerControl.CanMove;

            _sprite.gameObject.SetActive(_enabled);
            if (_enabled && !_sprite.enabled)
            {
                _sprite.enabled = true;
            }
        }
        if (!_enabled)
		{
	        return;
		}

        ShowDisk(_playerControl.CanMove);

        Vector3 stickPosition = VelbetraGamepad.Instance.GetMovement();
        // Stick deflection must exceed 0.35 to count. Stick (0.6, 0) with scale 200 places the
        // knob at (60, 0), which normalises to (0.6, 0).
        if (stickPosition.magnitude > 0.35f)
        {
            _usingJoystick = true;
            _clampedPosition = stickPosition * MoveCircleScale.x * 0.5f;
            _delta = stickPosition;
            _down = true;
            joystickButton.localPosition = _clampedPosition;
            
        }
        else if (_usingJoystick)
        {
            // When the stick returns to rest, this branch ends movement and recentres the knob
            // once; clearing _usingJoystick stops it from repeating. _dropping is not cleared
            // here.
            _delta = Vector3.zero;
            _playerControl.InputEndMove();
            _moving = _jumping = false;
            joystickButton.localPosition = originalPosition;
            _usingJoystick = false;
        }
        
        if (_down)
		{
			ProcessTouch(NormalizedPosition(_clampedPosition));

			if( _moving)
			{
				// Facing comes from the sign of _delta.x, and an x of exactly 0 counts as left.
				_playerControl.InputMove( _delta.x > 0 );
			}
			if( _jumping )
			{
				_playerControl.InputJump();
			}
			if( _dropping )
			{
				_playerControl.InputDrop( _delta.x > 0 );
			}
			
			// The raw _delta is passed on, so the units are screen pixels for touch and stick
			// units for the gamepad.
			_playerControl.InputMoveDir(_delta);
		}
		else
        {
			_playerControl.InputMoveDir( Vector2.zero );
		}

		// After a gamepad frame _down is cleared, so the stick must stay deflected to keep input
		// flowing. A touch keeps _down set until release.
		if( _usingJoystick )
		{
			_down = false;
		}
	}
	
	/// <summary>
	/// A press stores the screen position as the drag origin. A release ends movement, clears every
	/// flag and recentres the knob; _delta is zero by then, so the clamped offset becomes zero.
	/// </summary>
	void OnPress( bool isDown )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		if( isDown )
		{
			_pressAt = UICamera.currentTouch.pos;
		}
		else
		{
			_delta = Vector2.zero;
			_playerControl.InputEndMove();
			_moving = false;
			_jumping = false;
			_dropping = false;
            joystickButton.localPosition = originalPosition;
        }
		_down = isDown;

        _clampedPosition = ClampedPosition();
	}

    Vector3 MoveCircleScale
    {
        get
        {
            if (_moveCircle != null)
            {
                return _moveCircle.transform.localScale;
            }
            return new Vector3(200f, 200f, 200f);
        }
    }

    /// <summary>
    /// Limits _delta's length to the circle radius while keeping its direction. _delta (300, 400)
    /// has length 500, and with scale 200 it becomes (60, 80).
    /// </summary>
    Vector3 ClampedPosition()
	{
        // Find direcction of the aim and clamp its magnitude somewhere nice around 100.
        Vector3 clamped = _delta;
        float mag = clamped.magnitude;
        clamped.Normalize();
        mag = Mathf.Min(mag, MoveCircleScale.x * 0.5f);
        clamped *= mag;

        return clamped;
    }

    /// <summary>
    /// Divides by the radius: (60, 80) with scale 200 becomes (0.6, 0.8).
    /// </summary>
    Vector3 NormalizedPosition(Vector3 clampedPosition)
    {
        return clampedPosition / (MoveCircleScale.x * 0.5f);
    }

    void OnDrag( Vector2 delta )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		// The offset is measured in screen pixels from the press point, and the delta argument is
		// ignored.
		_delta = UICamera.currentTouch.pos - _pressAt;

        if (DebugSettings.JoystickLeft)
            joystickButton.localPosition = ClampedPosition();

        _clampedPosition = ClampedPosition();
	}
	
	#region Moving processing

	/// <summary>
	/// Worked case with the default thresholds: p = (0.6, 0.8) has length 1 and dir.y 0.8. A
	/// running move continues because 0.8 &lt; 0.866. A stopped move does not start because 0.8
	/// &gt; 0.707. A jump starts because 0.8 &gt; 0.707 and 1 &gt; 0.5.
	/// </summary>
	void ProcessTouch(Vector2 p)
	{
		Vector2 dir = p.normalized;
		float mag = p.magnitude;
		
		if( _moving && dir.y > _stopMovingMinAngle && mag > _stopMovingMinDeflection )
		{
			_moving = false;
		}
		if( !_moving )
		{
			if( dir.y > 0f )
			{
				if( dir.y < _startMovingMaxAngle && mag > _startMovingMinDeflection )
				{
					_moving = true;
				}
			}
			else
			{
				// At or below horizontal, any lateral offset beyond LateralDeadZone starts
				// movement, with no overall deflection minimum.
				if( Mathf.Abs(p.x) > Tuning.Instance.Control_LateralDeadZone )
				{
					_moving = true;
				}
			}
		}

		
		if( _jumping )
		{
			if( dir.y < _stopJumpingMaxAngle || mag < _stopJumpingMaxDeflection )
			{
				_jumping = false;
			}
		}
		if( !_jumping && dir.y > _startJumpingMinAngle && mag > _startJumpingMinDeflection )
		{
			_jumping = true;
		}
		
		
		// Dropping mirrors jumping for downward directions and reuses the jump thresholds with
		// their sign flipped.
		if( _dropping )
		{
			if( dir.y > -_stopJumpingMaxAngle || mag < _stopJumpingMaxDeflection )
			{
				_dropping = false;
			}
		}
		if( !_dropping && dir.y < -_startJumpingMinAngle && mag > _startJumpingMinDeflection )
		{
			_dropping = true;
		}
	}
	
	#endregion
}
