using UnityEngine;

/// <summary>
/// Example script showing how you can equip a random item out of the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used, and the item's list index is passed as its ID.
		var items = InvDatabase.list[0].items;

		if (items.Count == 0) return;

		int maxQuality = 12;
		int index = Random.Range(0, items.Count);
		var baseItem = items[index];
		var item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
