/*
 * Event node that declares nothing beyond the base Event.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/Team Check Failed")]
public class SequenceEvent_TeamCheckFailed : EB.Sequence.Runtime.Event
{
}
