/*
 * Condition that reads the championship game attribute, converts it to a championship type, and
 * fires isChamp when that type is kOn, otherwise isNot.
 */
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/Championship Mode")]
public class SequenceCondition_ChampionshipMode : Condition
{
    [Trigger]
    public Trigger isChamp = new Trigger();
    [Trigger]
    public Trigger isNot = new Trigger();

    [Entry]
    public void Check()
    {
        var typeId = GameAttributes.GetValue(GameAttributes.AttributeType.Championship);
        var championshipMode = GameAttributes.GetChampionshipMode(typeId);

        if (championshipMode == GameAttributes.ChampionshipType.kOn)
        {
            isChamp.Invoke();
        }
        else 
        {
            // Any value other than kOn, including an unrecognised type, takes this branch.
            isNot.Invoke();
        }
    }
}
