using UnityEngine;

public class PlayerControlByGUI : MonoBehaviour
{
	public bool CanAim = true;
	public bool CanMove = true;
	public bool aiming;
	public Vector3 aimDir;
	public int shots;
	public bool moving;
	public bool moveRight;
	public Vector2 moveDir;
	public int jumps;
	public int drops;
	public bool dropRight;

	public bool PostActivationAiming
	{
		get { return aiming; }
	}

	public void InputStartAim()
	{
		aiming = true;
	}

	public void InputAim(Vector3 dir)
	{
		aimDir = dir;
	}

	public void InputEndAim()
	{
		if (aiming)
		{
			shots++;
		}
		aiming = false;
	}

	public void InputCancelAim()
	{
		aiming = false;
	}

	public void InputStartMove()
	{
		moving = true;
	}

	public void InputEndMove()
	{
		moving = false;
	}

	public void InputMove(bool right)
	{
		moving = true;
		moveRight = right;
	}

	public void InputMoveDir(Vector2 dir)
	{
		moveDir = dir;
	}

	public void InputJump()
	{
		jumps++;
	}

	public void InputDrop(bool right)
	{
		drops++;
		dropRight = right;
	}
}
