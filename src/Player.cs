/*
 * Holds a player's id, health, weapon and boost state, copies the GUI controller's moving flag
 * every frame and plays clips on a child bone animation.
 */
using UnityEngine;
using SmoothMoves;

public class Player : MonoBehaviour
{
	public class Move
	{
		public bool Moving;
	}

	public Move CurrentMove = new Move();
	public uint id;
	public string idleClip = "bot_idle_mick-E";
	public float HealthPercent = 100f;
	public bool activeBoost;
	public int weaponIndex;

	void Update()
	{
		PlayerControlByGUI control = GetComponent<PlayerControlByGUI>();
		// Without a PlayerControlByGUI the player always reports not moving.
		CurrentMove.Moving = control != null && control.Moving;
	}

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
		PlayAnim(idleClip, PlayMode.StopSameLayer, false);
	}

	public void PlayAnim(string animName, PlayMode mode, bool fromSequence)
	{
		// If no BoneAnimation is found among the children, the call does nothing.
		BoneAnimation anim = GetComponentInChildren<BoneAnimation>();
		if (anim != null)
		{
			anim.Play(animName, mode);
		}
	}
}
