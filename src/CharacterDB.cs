using System.Collections.Generic;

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

		public bool IsOwned
		{
			get { return EB.Sparx.Hub.Instance.InventoryManager.GetCount(name) > 0; }
		}
	}

	public class Recipe
	{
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

	private static List<MetaData> Parts
	{
		get { throw new System.NotImplementedException(); }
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
		throw new System.NotImplementedException();
	}
}
