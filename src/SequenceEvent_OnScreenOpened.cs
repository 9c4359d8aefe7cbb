/*
 * Event that filters screen-open notifications by id, comparing against the Target variable's
 * string when it is set, else against ScreenId.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/OnScreenOpened")]
public class SequenceEvent_OnScreenOpened : EB.Sequence.Runtime.Event
{

	[Property] public string ScreenId = string.Empty;

    [Variable(ExpectedType = typeof(string))]
    public Variable Target = Variable.Null;

	public override bool CheckActivate(GameObject instigator, object target)
	{
		
        // A null or non-string target skips every filter and activates.
        if (target != null && target is string)
        {
            string screenId = target as string;

            if (!Target.IsNull)
            {
                string screenName = Target.Value as string;
                EB.Debug.LogWarning(string.Format("Checking {0} against {1}", screenName, target));
                return screenName == (string)target;
            }
            else 
            {
                // Unlike the closed and started screen events, an empty ScreenId is not a wildcard
                // here; it is compared directly.
                return (ScreenId == screenId);
            }
        }

        return true;
    }
}
