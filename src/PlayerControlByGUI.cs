/*
 * Turns GUI and gamepad input into aiming, shooting, walking and jumping. Input methods set flags,
 * and Update applies them each frame: it counts down the reload, handles gamepad jump and weapon
 * cycling, expires taps, moves horizontally and integrates a simple jump arc against the ground
 * height captured in Start. Releasing an aim fires a projectile and disables aiming until
 * reloadTime has passed.
 */
using UnityEngine;

public class PlayerControlByGUI : MonoBehaviour
{
	public float reloadTime = 1f;
	public bool CanAim = true;
	public bool CanMove = true;
	public float moveSpeed = 150f;
	public float jumpSpeed = 400f;
	public float gravity = 1000f;

	public bool PostActivationAiming { get; private set; }
	public bool Aiming { get; private set; }
	public Vector3 AimDir { get; private set; }
	public bool Moving { get; private set; }
	public bool MoveRight { get; private set; }
	public Vector2 MoveDir { get; private set; }

	float _reload;
	bool _switchWeaponHeld;
	float _ground;
	float _rise;
	bool _held;
	int _moveFrame;
	int _jumpFrame;

	void Start()
	{
		_ground = transform.position.y;
	}

	void Update()
	{
		// The countdown runs only while _reload is positive, so aiming is re-enabled once, when it
		// reaches zero.
		if (_reload > 0f && (_reload -= Time.deltaTime) <= 0f)
		{
			CanAim = true;
			PostActivationAiming = false;
		}
		if (VelbetraGamepad.Instance.JumpPressed())
		{
			InputJump();
		}
		bool switchWeapon = VelbetraGamepad.Instance.SwitchWeaponPressed();
		// Edge-triggered, so holding the button cycles only once; the index wraps, so with 3
		// weapons index 2 goes to 0.
		if (switchWeapon && !_switchWeaponHeld)
		{
			Player player = GetComponent<Player>();
			player.SelectWeapon((player.weaponIndex + 1) % InventoryDB.GetCategoryList(InventoryItem.Category.Weapon).Count);
		}
		_switchWeaponHeld = switchWeapon;
		// A tap from InputMove lasts one extra frame: a call on frame 10 keeps moving through
		// frame 11 and stops on frame 12, unless a held move or a newer call keeps it going.
		if (Moving && !_held && _moveFrame < Time.frameCount - 1)
		{
			Moving = false;
		}
		Vector3 p = transform.position;
		if (Moving)
		{
			p.x += (MoveRight ? moveSpeed : -moveSpeed) * Time.deltaTime;
		}
		// Gravity lowers _rise each frame, and landing snaps to the ground and clears it; with
		// jumpSpeed 400 and gravity 1000 the peak comes after about 0.4 s and landing after about
		// 0.8 s.
		if (p.y > _ground || _rise > 0f)
		{
			_rise -= gravity * Time.deltaTime;
			p.y += _rise * Time.deltaTime;
			if (p.y <= _ground)
			{
				p.y = _ground;
				_rise = 0f;
			}
		}
		transform.position = p;
	}

	public void InputStartAim()
	{
		if (CanAim)
		{
			Aiming = PostActivationAiming = true;
		}
	}

	public void InputAim(Vector3 dir)
	{
		if (Aiming)
		{
			AimDir = dir;
		}
	}

	public void InputEndAim()
	{
		if (Aiming)
		{
			Aiming = false;
			CanAim = false;
			_reload = reloadTime;
			GameObject shot = (GameObject)Instantiate(Resources.Load("Projectile"), transform.position, Quaternion.identity);
			// The shot is parented beside the shooter rather than under it, so it does not move
			// with the player.
			shot.transform.parent = transform.parent;
			RangeWeapon weapon = shot.GetComponent<RangeWeapon>();
			weapon.velocity = AimDir.normalized * weapon.speed;
			Player player = GetComponent<Player>();
			if (player != null)
			{
				EB.Sequence.Component.Activate(gameObject, player.id, typeof(SequenceEvent_PlayerFired));
			}
		}
	}

	public void InputCancelAim()
	{
		if (Aiming)
		{
			Aiming = PostActivationAiming = false;
		}
	}

	public void InputStartMove()
	{
		// Held movement starts only if CanMove and stays on until InputEndMove.
		Moving = _held = CanMove;
	}

	public void InputEndMove()
	{
		Moving = _held = false;
	}

	public void InputMove(bool right)
	{
		if (CanMove)
		{
			Moving = true;
			MoveRight = right;
			_moveFrame = Time.frameCount;
		}
	}

	public void InputMoveDir(Vector2 dir)
	{
		MoveDir = CanMove ? dir : Vector2.zero;
		if (_held && dir.x != 0f)
		{
			MoveRight = dir.x > 0f;
		}
	}

	public void InputJump()
	{
		if (CanMove)
		{
			// Calls on consecutive frames count as one press, and a jump starts only from the
			// ground.
			if (_jumpFrame < Time.frameCount - 1 && transform.position.y <= _ground)
			{
				_rise = jumpSpeed;
			}
			_jumpFrame = Time.frameCount;
		}
	}

	public void InputDrop(bool right)
	{
		if (CanMove && transform.position.y > _ground)
		{
			// Forces a downward velocity of at least jumpSpeed while airborne; a faster fall is
			// kept.
			_rise = Mathf.Min(_rise, -jumpSpeed);
		}
	}
}
