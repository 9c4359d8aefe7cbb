/*
 * Event that activates for any departing player when Filter is unset, or only when the target,
 * unboxed as a uint, equals the Filter id.
 */
using UnityEngine;

using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path="Events/Player Left")]
public class SequenceEvent_PlayerLeft : EB.Sequence.Runtime.Event
{
    [Variable(ExpectedType=typeof(uint))]
    public Variable Filter = Variable.Null;

	public override bool CheckActivate(GameObject instigator, object target)
    {
        if (!this.Filter.IsNull)
        {
            uint filter = this.Filter.GetValue<uint>();
            if (filter != (uint)target)
            {
                 return false;
            }
        }
		return true;
	}
}
