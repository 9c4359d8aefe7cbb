/*
 * Condition that reads the mode game attribute on each update and fires SP when the mode type is
 * SP, or MP for any other value.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/Mode")]
public class SequenceCondition_Mode : Condition
{
	[Trigger]
	public Trigger SP = new Trigger();

	[Trigger]
	public Trigger MP = new Trigger();

	public override bool Update()
	{
		var typeId = GameAttributes.GetValue(GameAttributes.AttributeType.Mode);
		var gameMode = GameAttributes.GetMode(typeId);

		bool isSP = gameMode == GameAttributes.ModeType.SP;

		if (isSP)
		{
			this.SP.Invoke();
		}
		else
		{
			this.MP.Invoke();
		}
		return false;
	}
}
