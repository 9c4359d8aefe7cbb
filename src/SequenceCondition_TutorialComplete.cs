/*
 * Condition that asks the profile whether the named tutorial is done and fires Yes or No
 * accordingly; Update returns false either way.
 */
using UnityEngine;

using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/TutorialComplete")]
public class SequenceCondition_TutorialComplete : Condition
{
    [Property] public string tutorialName;
    
    [Trigger(EditorName="Yep")]
    public Trigger Yes = new Trigger();

    [Trigger(EditorName="Nope")]
    public Trigger No = new Trigger();
    
    public override bool Update()
    {
        // A null or empty name fires neither trigger and only logs an error, so neither branch of
        // the sequence continues from this node.
        if (!string.IsNullOrEmpty(tutorialName))
        {
            if (Profile.Instance.IsTutorialDone(tutorialName))
            {
                this.Yes.Invoke();
            }
            else
            {
                this.No.Invoke();
            }
        }
        else
        {
            EB.Debug.LogError("No name was supplied for the tutorial complete sequence comparison");
        }

        return false;
    }
}
