using System.Collections.Generic;
using UnityEngine;

public class CacItemFactory : GridItemFactory
{
	public CharacterDB.Category cacCategory;
	private List<CharacterDB.MetaData> metadataCache = new List<CharacterDB.MetaData>();

	public void RefreshMetadataCache(bool owned)
	{
		throw new System.NotImplementedException();
	}

	public override int GetNumItems()
	{
		return metadataCache.Count;
	}

	public override int GetDefaultIndex()
	{
		throw new System.NotImplementedException();
	}

	public override GameObject CreateItem(int index)
	{
		throw new System.NotImplementedException();
	}

	public override void OnInit()
	{
		gameObject.SendMessageUpwards("OnCacItemsReady", cacCategory);
	}
}
