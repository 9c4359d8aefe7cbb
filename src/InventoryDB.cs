using System.Collections.Generic;

public static class InventoryDB
{
	public class MetaData
	{
		public string name;
		public string friendlyName;
		public string uiTexturePath;
	}

	public static List<MetaData> GetCategoryList(InventoryItem.Category category)
	{
		throw new System.NotImplementedException();
	}
}
