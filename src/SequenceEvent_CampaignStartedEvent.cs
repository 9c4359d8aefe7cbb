/*
 * Event that logs the target and the configured campaign id, then activates only when the target's
 * string form equals campaignId exactly, case included.
 */
using UnityEngine;

using EB.Sequence;
using EB.Sequence.Editor;
using EB.Sequence.Runtime;

[MenuItem(Path = "Events/Campaign Started Event")]
public class SequenceEvent_CampaignStartedEvent : EB.Sequence.Runtime.Event
{
    [Property]
    public string campaignId = string.Empty;

    public override bool CheckActivate(GameObject instigator, object target)
    {
        EB.Debug.Log("target is " + target + ", campaignId = " + campaignId);
        return target.ToString() == campaignId;
    }
}
