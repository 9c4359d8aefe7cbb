/*
 * Condition that takes a player id variable and fires AI or Human depending on whether the level
 * data marks that player as AI.
 */
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/Is Human")]
public class SequenceCondition_IsHuman : Condition
{
    [Variable(ExpectedType = typeof(uint))]
    public Variable PlayerId = Variable.Null;
    [Trigger(EditorName = "Human")]
    public Trigger Human = new Trigger();
    [Trigger(EditorName = "AI")]
    public Trigger AI = new Trigger();

    public override bool Update()
    {
        // When the id variable is unset, neither trigger fires; only a log line naming the parent
        // sequence is written.
        if (PlayerId != Variable.Null)
        {
            // The variable's value must be a boxed uint for this cast.
            uint id = (uint)PlayerId.Value;
            if (LevelData.Instance.PlayerIsAI(id))
            {
                AI.Invoke();
            }
            else
            {
                Human.Invoke();
            }
        }
        else 
        {
            EB.Debug.Log("IsHuman test failed (input Id is null)! - Parent:" + this.Parent.name);
        }
        return false;
    }
}
