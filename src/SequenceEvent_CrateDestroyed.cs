/*
 * Event that activates for any crate destruction when TutorialId is unset, or, when it is set,
 * only when the target's string form equals TutorialId.
 */
using UnityEngine;
using EB.Sequence;

[MenuItem(Path = "Events/Crate Destroyed")]
public class SequenceEvent_CrateDestroyed : EB.Sequence.Runtime.Event
{
    [Property]
    public string TutorialId;
    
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
