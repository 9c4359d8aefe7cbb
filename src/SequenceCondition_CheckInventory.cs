/*
 * Condition checked on update: when the inventory manager is overridden and not everything is
 * free, it fires Empty if the inventory is empty.
 */
using EB.Sequence;
using EB.Sequence.Runtime;
using EB.Sparx;

[MenuItem(Path = "Conditions/Check Inventory")]
public class SequenceCondition_CheckInventory : Condition
{
    [Trigger]
    public Trigger Empty = new Trigger();

    public override bool Update()
    {
        // If either check fails, nothing fires this update.
        if (Hub.Instance.InventoryManager.IsOverriden && Hub.Instance.InventoryManager.EverythingFree == false)
        {
            if (Hub.Instance.InventoryManager.IsEmpty()) 
            {
                Empty.Invoke();
            }
            return false;
        }
        return false;
    }
}
