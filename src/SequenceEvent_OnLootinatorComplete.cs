/*
 * Event node that adds no fields or overrides to the base Event.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/OnLootinatorComplete")]
public class SequenceEvent_OnLootinatorComplete : EB.Sequence.Runtime.Event
{
}
