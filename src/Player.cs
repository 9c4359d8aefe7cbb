using UnityEngine;

public class Player : MonoBehaviour
{
	public class Move
	{
		public bool Moving;
	}

	public Move CurrentMove = new Move();
	public float HealthPercent = 100f;
	public bool activeBoost;
	public int weaponIndex;

	public bool HasAnActiveBoost()
	{
		return activeBoost;
	}

	public void SelectWeapon(int index)
	{
		weaponIndex = index;
	}

	public void PlayIdle()
	{
		throw new System.NotImplementedException();
	}

	public void PlayAnim(string animName, PlayMode mode, bool fromSequence)
	{
		throw new System.NotImplementedException();
	}
}
