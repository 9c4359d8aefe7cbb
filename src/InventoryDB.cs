/*
 * Loads item metadata from a JSON text resource on the first request, then serves the weapon or
 * boost list from that cached copy.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class InventoryDB
{
	public class MetaData
	{
		public string name;
		public string friendlyName;
		public string uiTexturePath;
	}

	class Data
	{
		public List<MetaData> weapons;
		public List<MetaData> boosts;
	}

	static Data _data;

	public static List<MetaData> GetCategoryList(InventoryItem.Category category)
	{
		if (_data == null)
		{
			// IncludeFields is needed because Data and MetaData use public fields, which
			// System.Text.Json skips by default.
			_data = JsonSerializer.Deserialize<Data>(Resources.Load<TextAsset>("Data/Items").text, new JsonSerializerOptions { IncludeFields = true });
		}
		return category == InventoryItem.Category.Weapon ? _data.weapons : _data.boosts;
	}
}
