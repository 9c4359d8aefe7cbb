/*
 * Event node that adds no fields or overrides to the base Event.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/Sudden Death Game End")]
public class SequenceEvent_SuddenDeathGameEnd : EB.Sequence.Runtime.Event
{
}
