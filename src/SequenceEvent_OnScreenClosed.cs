/*
 * Event that activates on any screen close when ScreenId is empty, otherwise only when the
 * target's string form matches ScreenId exactly.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;


[MenuItem(Path = "Events/OnScreenClosed")]
public class SequenceEvent_OnScreenClosed : EB.Sequence.Runtime.Event
{
	[Property] public string ScreenId = string.Empty;

	public override bool CheckActivate(GameObject instigator, object target)
	{
        string targetAsString = target.ToString();
        if (!string.IsNullOrEmpty(ScreenId))
        {
            return ScreenId == targetAsString;
        }
        return true;
    }
}
