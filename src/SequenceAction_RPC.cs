/*
 * Sequence action that copies the current values of its variable inputs, in order, into an
 * argument array and sends a replicated RPC by name, then fires Complete.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;
using EB.Replication;

[MenuItem(Path = "Actions/RPC")]
public class SequenceAction_RPC : Action
{
    [Property]
    public string name = string.Empty;

    /// <summary>
    /// Stored as an int so the editor can map it onto RPCMode; it is cast back when the call is
    /// made.
    /// </summary>
    [Property( MapTo = typeof(RPCMode) )]
    public int Mode = (int)RPCMode.All;

    [Variable]
    public Variable[] Args = new Variable[0];

    [Trigger]
    public Trigger Complete = new Trigger();

    [Entry]
    public void Call()
    {
        object[] args = new object[Args.Length];

        for( int i = 0; i < Args.Length; ++i )
        {
            args[i] = Args[i].Value;
        }

        EB.Replication.Manager.RPC( name, (RPCMode)Mode, args );
        Complete.Invoke();
    }
}
