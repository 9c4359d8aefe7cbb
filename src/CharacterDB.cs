/*
 * Static catalogue of character parts, read once from the Data/Items text resource as JSON grouped
 * by category. On first access, each part is stamped with the category it was listed under, and
 * all parts go into one flat list that the lookups search in order. A Recipe stores one part hash
 * and one upgrade value per category slot.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class CharacterDB
{
	public enum Category
	{
		kHead,
		kTorso,
		kLegs,
		Face
	}

	public class MetaData
	{
		public int hash;
		public string name;
		public string friendlyName;
		public string cacTexturePath;
		public string assetPrefabPath;
		public int numUpgradeStars;
		public Category category;
		public bool IsLocked;
		public int cost;
		public float[] attributes;

		public bool IsOwned
		{
			// A part is owned when the inventory count for its name is above zero.
			get { return EB.Sparx.Hub.Instance.InventoryManager.GetCount(name) > 0; }
		}
	}

	public class Recipe
	{
		/// <summary>
		/// The arrays are sized by Face's value, 3, giving one slot each for kHead, kTorso and
		/// kLegs.
		/// </summary>
		public int[] parts = new int[(int)Category.Face];
		public int[] UpgradeProgress = new int[(int)Category.Face];

		public int GetPart(Category category)
		{
			return parts[(int)category];
		}

		public void SetPart(MetaData part, int upgradeProgress)
		{
			parts[(int)part.category] = part.hash;
			UpgradeProgress[(int)part.category] = upgradeProgress;
		}
	}

	class Data
	{
		public Dictionary<Category, List<MetaData>> parts;
	}

	static List<MetaData> _parts;

	private static List<MetaData> Parts
	{
		get
		{
			if (_parts == null)
			{
				_parts = new List<MetaData>();
				TextAsset file = Resources.Load<TextAsset>("Data/Items");
				// IncludeFields lets System.Text.Json fill public fields, which it otherwise
				// ignores.
				Data data = JsonSerializer.Deserialize<Data>(file.text, new JsonSerializerOptions { IncludeFields = true });
				foreach (KeyValuePair<Category, List<MetaData>> pair in data.parts)
				{
					// The category comes from the JSON key, overwriting any value in the entry
					// itself.
					pair.Value.ForEach(m => m.category = pair.Key);
					_parts.AddRange(pair.Value);
				}
			}
			return _parts;
		}
	}

	public static List<MetaData> GetCategory(Category category)
	{
		return Parts.FindAll(m => m.category == category);
	}

	public static MetaData GetMetaData(int partHash)
	{
		return Parts.Find(m => m.hash == partHash);
	}

	public static MetaData GetDefaultPart(int category)
	{
		// Returns the first listed part whose category number equals the given index, or null when
		// there is none.
		return Parts.Find(m => (int)m.category == category);
	}
}
