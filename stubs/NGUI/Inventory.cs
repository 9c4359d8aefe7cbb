// Stand-in for NGUI's example inventory: items, item database, equipment, storage and item slots.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public string iconName;
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public int baseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		baseItemID = id;
		baseItem = bi;
	}

	public string name { get { return baseItem != null ? quality + " " + baseItem.name : null; } }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return System.Array.ConvertAll(Object.FindObjectsOfType(typeof(InvDatabase)), o => (InvDatabase)o); } }

	public static InvBaseItem FindByID(int id32)
	{
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != (id32 >> 16)) continue;
			foreach (InvBaseItem item in db.items)
			{
				if (item.id16 == (id32 & 0xFFFF)) return item;
			}
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[8];

	public InvGameItem Equip(InvGameItem item)
	{
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem != null && item.baseItem.slot != slot)) return item;
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
			if (m.GetType().Name == "InvAttachmentPoint" && Equals(m.GetType().GetField("slot").GetValue(m), slot))
				m.GetType().GetMethod("Attach").Invoke(m, new object[] { item != null && item.baseItem != null ? item.baseItem.attachment : null });
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return mItems[(int)slot];
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		return slot >= 0 && slot < mItems.Count ? mItems[slot] : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mDraggedItem != null || observedItem != null) mDraggedItem = Replace(mDraggedItem);
	}

	void Update()
	{
		InvGameItem item = observedItem;
		if (icon != null)
		{
			icon.spriteName = item != null && item.baseItem != null ? item.baseItem.iconName : null;
			icon.enabled = icon.spriteName != null;
		}
		if (label != null) label.text = item != null ? item.name : "";
	}
}
