/*
 * Event that unpacks a PartEventInfo target into two float outputs, part category and tier, and
 * logs it. It activates whatever the target is.
 */
using EB.Sequence;
using EB.Sequence.Runtime;
using UnityEngine;

[MenuItem(Path = "Events/OnUpgradeComplete")]
public class SequenceEvent_OnUpgradeComplete : EB.Sequence.Runtime.Event
{
	[Variable(ExpectedType = typeof(float), Direction = Direction.Out)] public Variable PartCategoryOut = Variable.Null;
	[Variable(ExpectedType = typeof(float), Direction = Direction.Out)] public Variable TierOut = Variable.Null;
		
	public override bool CheckActivate(GameObject instigator, object target)
	{
		PartEventInfo info = target as PartEventInfo;

        // A target of any other type leaves both outputs untouched but still activates.
        if (info != null)
        {
            EB.Debug.LogError(string.Format("UpgradeEvent checking {0}", info.ToString()));

            PartCategoryOut.Value = (float)info.PartType;
            TierOut.Value = (float)info.Tier;
            return true;
        }

        return true;
    }

    /// <summary>
    /// Payload that carries a part type and a tier as ints; the event converts both to float for
    /// its outputs, e.g. tier 3 becomes 3.0.
    /// </summary>
    public class PartEventInfo
    {
        //int pt is the enum PartType
        public PartEventInfo(int pt, int t)
		{
            PartType = pt;
            Tier = t;
		}

        public override string ToString()
        {
            return string.Format("PartType {0}, Tier {1}", PartType, Tier);
        }

        public int PartType { get; private set; }

        public int Tier { get; private set; }
    }
}
