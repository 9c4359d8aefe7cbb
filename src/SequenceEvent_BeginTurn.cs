/*
 * Event that always activates and copies the event target, expected to be a uint player id, into
 * its TriggeringPlayerId output.
 */
using EB.Sequence;
using EB.Sequence.Runtime;
using EB.Sequence.Editor;
using UnityEngine;

[MenuItem(Path="Events/Begin Turn")]
public class SequenceEvent_BeginTurn : EB.Sequence.Runtime.Event
{
	[Variable(ExpectedType=typeof(uint), Direction=Direction.Out)]
	public Variable TriggeringPlayerId = Variable.Null;

	[Property]
	public override bool CheckActivate(GameObject instigator, object target)
    {
		TriggeringPlayerId.Value = target;
		return true;
	}
}
