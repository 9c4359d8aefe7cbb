using UnityEngine;
using System;

/// <summary>
/// Example script showing how an equipment slot becomes activated when the mouse hovers over it.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment the offered item is handed back unchanged, so the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
