/*
 * Event that reports which player fired. An optional Filter id limits activation to one player,
 * and the target id is written to PlayerId.
 */
using EB.Sequence;
using EB.Sequence.Editor;
using EB.Sequence.Runtime;
using UnityEngine;

[MenuItem(Path="Events/Player Fired")]
public class SequenceEvent_PlayerFired : EB.Sequence.Runtime.Event
{
	[Variable(ExpectedType=typeof(uint), Direction=Direction.Out)]
	public Variable PlayerId = Variable.Null;

    [Variable(ExpectedType=typeof(uint))]
    public Variable Filter = Variable.Null;

	public override bool CheckActivate(GameObject instigator, object target)
    {
        if (!this.Filter.IsNull)
        {
            uint filter = this.Filter.GetValue<uint>();
            // The target is unboxed as uint; on a mismatch, the event returns before PlayerId is
            // written.
            if (filter != (uint)target)
            {
                 return false;
            }
        }
                
		PlayerId.Value = target;
		return true;
	}
}
