/*
 * Condition that, each update, compares every team's score against a float threshold variable and
 * fires ThresholdMet at most once, as soon as any team reaches it.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/Check Score")]
public class SequenceCondition_CheckScore : Condition
{
    [Variable(ExpectedType = typeof(float))]
    public Variable Threshold = Variable.Null;

    [Trigger]
    public Trigger ThresholdMet = new Trigger();

    public override bool Update()
    {
        int teamCount = GameAttributes.GetTeamCount();

        float threshold = Threshold.GetValue<float>();

        for (int i = 0; i < teamCount; i++)
        {
            // Uses >=, so with threshold 10 and scores 4 and 10, team 1 fires and the loop stops.
            if (Scoring.Instance.GetScoreByTeam(i) >= threshold)
            {
                ThresholdMet.Invoke();
                return false;
            }
        }

        return false;
    }
}
