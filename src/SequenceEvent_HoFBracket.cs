/*
 * Event that activates only when the target, unboxed as an int, equals bracketToTriggerOn, which
 * defaults to bracket 0.
 */
using EB.Sequence;
using EB.Sequence.Runtime;
using UnityEngine;

[MenuItem(Path = "Events/HoF Bracket Change")]
public class SequenceEvent_HoFBracket : EB.Sequence.Runtime.Event
{
	[Property]
	public int bracketToTriggerOn = 0;

	public override bool CheckActivate(GameObject instigator, object target)
	{
		if (bracketToTriggerOn == (int)target)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
}
