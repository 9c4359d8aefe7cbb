using UnityEngine;

public class PlayerControlByGUI : MonoBehaviour
{
	public float reloadTime = 1f;
	public bool CanAim = true;
	public bool CanMove = true;

	public bool PostActivationAiming { get; private set; }
	public bool Aiming { get; private set; }
	public Vector3 AimDir { get; private set; }
	public int Shots { get; private set; }
	public bool Moving { get; private set; }
	public bool MoveRight { get; private set; }
	public Vector2 MoveDir { get; private set; }
	public int Jumps { get; private set; }
	public int Drops { get; private set; }

	float _reload;
	bool _switchWeaponHeld;

	void Update()
	{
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
		if (switchWeapon && !_switchWeaponHeld)
		{
			Player player = GetComponent<Player>();
			player.SelectWeapon((player.weaponIndex + 1) % InventoryDB.GetCategoryList(InventoryItem.Category.Weapon).Count);
		}
		_switchWeaponHeld = switchWeapon;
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
			Shots++;
			CanAim = false;
			_reload = reloadTime;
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
		Moving = CanMove;
	}

	public void InputEndMove()
	{
		Moving = false;
	}

	public void InputMove(bool right)
	{
		if (CanMove)
		{
			Moving = true;
			MoveRight = right;
		}
	}

	public void InputMoveDir(Vector2 dir)
	{
		MoveDir = CanMove ? dir : Vector2.zero;
	}

	public void InputJump()
	{
		if (CanMove)
		{
			Jumps++;
		}
	}

	public void InputDrop(bool right)
	{
		if (CanMove)
		{
			Drops++;
		}
	}
}
