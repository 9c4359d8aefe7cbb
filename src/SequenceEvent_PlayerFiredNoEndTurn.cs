/*
 * Event that always activates and copies the target, expected to be a uint player id, into its
 * PlayerId output.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/Player Fired No End Turn")]
public class SequenceEvent_PlayerFiredNoEndTurn : EB.Sequence.Runtime.Event
{
    [Variable(ExpectedType = typeof(uint), Direction = Direction.Out)]
    public Variable PlayerId = Variable.Null;

    public override bool CheckActivate(GameObject instigator, object target)
    {
        PlayerId.Value = target;
        return true;
    }
}
