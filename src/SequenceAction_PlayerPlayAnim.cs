/*
 * Sequence action that, on entry, puts the level's player into idle, plays the configured
 * animation on top, and fires Finished at once without waiting for the animation to end.
 */
using UnityEngine;
using System;
using EB.Sequence;
using EB.Sequence.Runtime;
using EB.Replication;

[MenuItem(Path = "Actions/Play Player Anim")]
public class SequenceAction_PlayerPlayAnim : EB.Sequence.Runtime.Action
{
    [Property]
    public string animName;

    [Trigger]
    public Trigger Finished = new Trigger();

    [Entry]
    public void Process()
    {
        Player player = LevelData.Instance.GetPlayer();
        player.PlayIdle();
        player.PlayAnim(animName, PlayMode.StopSameLayer, true);

        Finished.Invoke();
    }
}
