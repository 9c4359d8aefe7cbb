using UnityEngine;
using System;

/// <summary>
/// Example script showing how a storage slot becomes activated when the mouse hovers over it.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	/// <summary>
	/// With no storage the slot shows empty, and Replace returns the offered item, so nothing is
	/// lost.
	/// </summary>
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
