/*
 * Event that activates on any player death when TutorialId is unset, otherwise only when the
 * target's string form equals TutorialId.
 */
using UnityEngine;
using EB.Sequence;

[MenuItem(Path="Events/Player Died (Tutorial)")]
public class SequenceEvent_PlayerDiedTutorial : EB.Sequence.Runtime.Event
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
