/*
 * Sequence action that logs its parent sequence, marks the challenge named after that sequence as
 * complete, then kills the sequence.
 */
using System;
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/Signal Challenge Complete")]
public class SequenceAction_SignalChallengeComplete:EB.Sequence.Runtime.Action
{
	[Entry]
	public void Signal()
	{
		EB.Debug.Log (">>>>> SequenceAction_SignalChallengeComplete: "+Parent);
		ChallengeManager.Instance.Complete(Parent.name, true);
		Parent.KillSequence();
	}
}
