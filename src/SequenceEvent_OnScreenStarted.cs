/*
 * Event that activates on any screen start when ScreenId is empty, otherwise only when the
 * target's string form equals ScreenId exactly.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;


[MenuItem(Path = "Events/OnScreenStarted")]
public class SequenceEvent_OnScreenStarted : EB.Sequence.Runtime.Event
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
