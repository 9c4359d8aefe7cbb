
/// <summary>
/// Finds a weapon's position in the inventory's weapon category by exact name. If the name is
/// missing, it logs an error and returns -1.
/// </summary>
public static class Arsenal
{
	public static int GetWeaponIndex(string weaponName)
	{
		int index = InventoryDB.GetCategoryList(InventoryItem.Category.Weapon).FindIndex(w => w.name == weaponName);
		if (index < 0)
		{
			EB.Debug.LogError("Arsenal > unknown weapon " + weaponName);
		}
		return index;
	}
}
