/*
 * Sequence action that sends the chosen scoring mode as an RPC with RPCMode.All on the scoring
 * singleton's replication view. It has no output trigger.
 */
using UnityEngine;
using System;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/Set Scoring Mode")]
public class SequenceAction_SetScoringMode : EB.Sequence.Runtime.Action
{
    [Property( MapTo = typeof(Scoring.ScoringMode) )]
    public int Mode;

    [Entry]
    public void Set()
    {
        // Set the scoring mode
        Scoring scoring = Scoring.Instance;
        scoring.GetComponent<ReplicationView>().RPC("SetScoringMode", RPCMode.All, new object[] { Mode } );
    }
}
