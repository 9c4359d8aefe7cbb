/*
 * On Start, builds a game item for each listed ID found in InvDatabase, gives it a random quality
 * and level, and equips it on this object's InvEquipment, adding that component if needed. It then
 * removes itself.
 */
using UnityEngine;

/// <summary>
/// Example script showing how you can equip items in a scene by ID.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			var equipment = GetComponent<InvEquipment>();

			if (equipment == null)
			{
				equipment = gameObject.AddComponent<InvEquipment>();
			}

			int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				var baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					var item = new InvGameItem(id, baseItem);
					// With integer arguments, Random.Range excludes the upper bound, so quality
					// falls in 0 through 11.
					item.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equipment.Equip(item);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + id);
				}
			}
		}
		// Runs even when itemIDs is null or empty, so the script always removes itself after its
		// first Start.
		Destroy(this);
	}
}
