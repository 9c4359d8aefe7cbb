/*
 * Event that always activates; when a target is given, it is unboxed as a uint player id, and that
 * id and the player's current health percent go to the outputs.
 */
using EB.Sequence;
using EB.Sequence.Editor;
using EB.Sequence.Runtime;
using UnityEngine;

[MenuItem(Path="Events/Damage Taken")]
public class SequenceEvent_DamageTaken : EB.Sequence.Runtime.Event
{
	[Variable(ExpectedType=typeof(uint), Direction=Direction.Out)]
	public Variable PlayerId = Variable.Null;

	[Variable(ExpectedType=typeof(float), Direction=Direction.Out)]
	public Variable PlayerHealthPercent = Variable.Null;

	public override bool CheckActivate(GameObject instigator, object target)
    {
		// A null target leaves both outputs unchanged.
		if(target != null)
		{
			Player player = LevelData.Instance.GetPlayer((uint)target);
			PlayerId.Value = target;
			PlayerHealthPercent.Value = player.HealthPercent;
		}
		return true;
	}
}
