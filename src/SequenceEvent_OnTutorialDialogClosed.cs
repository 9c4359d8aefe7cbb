/*
 * Event that activates on any tutorial dialog close when TutorialId is empty, otherwise only when
 * the target's string form equals TutorialId.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;


[MenuItem(Path = "Events/OnTutorialDialogClosed")]
public class SequenceEvent_OnTutorialDialogClosed : EB.Sequence.Runtime.Event
{
	[Property] public string TutorialId = string.Empty;

	public override bool CheckActivate(GameObject instigator, object target)
	{
        string targetAsString = target.ToString();
        if (!string.IsNullOrEmpty(TutorialId))
        {
            return TutorialId == targetAsString;
        }
        return true;
    }
}
