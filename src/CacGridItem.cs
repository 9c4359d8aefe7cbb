using System.Collections.Generic;

public class CacGridItem : GridItem
{
	private static Dictionary<int, CacGridItem> items = new Dictionary<int, CacGridItem>();

	public bool isHighlighted;
	private CharacterDB.MetaData _metaData;

	public CharacterDB.MetaData metaData
	{
		get { return _metaData; }
		set
		{
			_metaData = value;
			if (value != null)
			{
				items[value.hash] = this;
			}
		}
	}

	public static CacGridItem GetItem(int hash)
	{
		CacGridItem item;
		return items.TryGetValue(hash, out item) ? item : null;
	}

	public static void ClearItems()
	{
		items.Clear();
	}

	public void UpdateArt()
	{
		throw new System.NotImplementedException();
	}
}
