/*
 * Combined move-and-jump pad that compares the touch position with the widget's centre, not with
 * where the touch began. OnPress and OnDrag convert the touch into collider-relative units with
 * ToControl. Each frame while pressed, Update passes that position to ProcessTouch, whose
 * hysteresis flags decide whether to send InputMove and InputJump. Start must run before any
 * touch, because it reads the BoxCollider size that ToControl divides by and loads the angle
 * thresholds from Tuning.
 */
using UnityEngine;
using EB;

public class ButtonMoveJump : MonoBehaviour
{
	private PlayerControlByGUI _playerControl;
	
	private Vector2 _pressAt = Vector2.zero;
	private Vector2 _nowAt = Vector2.zero;
	private Vector2 _delta = Vector2.zero;
	
	private float _width;
	private float _height;
	
	private bool _down = false;
	private bool _moving = false;
	private bool _jumping = false;
	
	/// <summary>
	/// The defaults are sines of 60°, 45° and 30°, which Start replaces with tuned values in the
	/// same sine form.
	/// </summary>
	private float _stopMovingMinAngle = 0.866f;
	private float _stopMovingMinDeflection = 0.5f;

	private float _startMovingMaxAngle = 0.707f;
	private float _startMovingMinDeflection = 0.25f;
	
	private float _stopJumpingMaxAngle = 0.5f;
	private float _stopJumpingMaxDeflection = 0.25f;

	private float _startJumpingMinAngle = 0.707f;
	private float _startJumpingMinDeflection = 0.5f;


	void Start () 
	{		
		BoxCollider joystickCol = GetComponent<BoxCollider>();
		_width = joystickCol.size.x;
		_height = joystickCol.size.y;
		
		_stopMovingMinAngle = Mathf.Sin(Tuning.Instance.Control_StopMovingMinAngle * Mathf.Deg2Rad);
		_stopMovingMinDeflection = Tuning.Instance.Control_StopMovingMinDeflection;

		_startMovingMaxAngle = Mathf.Sin(Tuning.Instance.Control_StartMovingMaxAngle * Mathf.Deg2Rad);
		_startMovingMinDeflection = Tuning.Instance.Control_StartMovingMinDeflection;

		_stopJumpingMaxAngle = Mathf.Sin(Tuning.Instance.Control_StopJumpingMaxAngle * Mathf.Deg2Rad);
		_stopJumpingMaxDeflection = Tuning.Instance.Control_StopJumpingMaxDeflection;

		_startJumpingMinAngle = Mathf.Sin(Tuning.Instance.Control_StartJumpingMinAngle * Mathf.Deg2Rad);
		_startJumpingMinDeflection = Tuning.Instance.Control_StartJumpingMinDeflection;
	}

	void Update()
	{
		if( _down )
		{
			// Uses the absolute position _nowAt, so holding the pad to one side keeps moving even
			// without dragging; _delta plays no part here.
			ProcessTouch(_nowAt);
			
			if( _moving)
			{
				_playerControl.InputMove( _nowAt.x > 0 );
			}
			if( _jumping )
			{
				_playerControl.InputJump();
			}
		}
	}

	void OnPlayerReady()
	{
        GameObject player = LevelData.Instance.GetPlayerObject();

        if (player != null)
        {
            _playerControl = player.GetComponent<PlayerControlByGUI>();
        }
	}

	void OnPress( bool isDown )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		if( isDown )
		{
			_pressAt = ToControl(UICamera.currentTouch.pos);
			_nowAt = _pressAt;
			// Processing on press lets a first touch already above the centre start a jump before
			// any drag.
			ProcessTouch( _pressAt );
		}
		else
		{
			_delta = Vector2.zero;
			_playerControl.InputEndMove();
			_moving = false;
			_jumping = false;
		}

		_down = isDown;
	}

	void OnDrag( Vector2 delta )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		_nowAt = ToControl( UICamera.currentTouch.pos );

		_delta = _nowAt - _pressAt;
	}
		
	/// <summary>
	/// Subtracts the widget's screen position and divides by half the collider size, so the
	/// collider edge sits at 1. A width of 200 and a touch 50 units right of centre give x = 0.5.
	/// </summary>
	Vector2 ToControl(Vector2 v)
	{
		Vector3 v3 = v;
		
		Vector2 touch = v3 - UICamera.currentCamera.WorldToScreenPoint(this.transform.position);
		
		// Change to units that are tied to size
		touch.y /= _height*0.5f;
		touch.x *= 2f / _width;
		
		return touch;
	}

	#region Processing the player control

	/// <summary>
	/// Unlike the joystick variants, movement here needs both a shallow enough angle and enough
	/// length, even for downward touches. For example, p = (0.5, -0.5) gives dir.y ≈ -0.71 and
	/// length ≈ 0.71, which starts movement.
	/// </summary>
	void ProcessTouch(Vector2 p)
	{
		Vector2 dir = p.normalized;
		float mag = p.magnitude;
		
		if( _moving && dir.y > _stopMovingMinAngle && mag > _stopMovingMinDeflection )
		{
			_moving = false;
		}
		if( !_moving && dir.y < _startMovingMaxAngle && mag > _startMovingMinDeflection )
		{
			_moving = true;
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
	}
	#endregion
}
