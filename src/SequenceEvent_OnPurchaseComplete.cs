/*
 * Event node that declares nothing beyond the base Event.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/OnPurchaseComplete")]
public class SequenceEvent_OnPurchaseComplete : EB.Sequence.Runtime.Event
{
}
