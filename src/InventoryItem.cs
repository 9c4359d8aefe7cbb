/// <summary>
/// Holds only the Category enum that InventoryDB uses to pick a list.
/// </summary>
public class InventoryItem
{
	public enum Category
	{
		Weapon,
		Boost
	}
}
