/*
 * Feeds a grid with the character parts of one category, filtered to either owned or unowned
 * parts. The filtered list is cached: Init loads the owned parts when nothing has filled the cache
 * yet, and RefreshMetadataCache replaces it. CreateItem builds a CacGridItem for an index and
 * registers its metadata. OnInit lays the created cells out column by column and sends
 * OnCacItemsReady to the ancestors.
 */
using System.Collections.Generic;
using UnityEngine;

public class CacItemFactory : GridItemFactory
{
	public CharacterDB.Category cacCategory;
	public float cellWidth = 110f;
	public float cellHeight = 110f;
	private List<CharacterDB.MetaData> metadataCache;

	public void RefreshMetadataCache(bool owned)
	{
		metadataCache = CharacterDB.GetCategory(cacCategory).FindAll(m => m.IsOwned == owned);
	}

	public override int GetNumItems()
	{
		return metadataCache == null ? 0 : metadataCache.Count;
	}

	public override int GetDefaultIndex()
	{
		int equipped = CharacterManager.Instance.LocalPlayer.recipe.GetPart(cacCategory);
		// FindIndex returns -1 when the equipped part isn't in the list, and Max then falls back
		// to the first cell.
		return Mathf.Max(0, metadataCache.FindIndex(m => m.hash == equipped));
	}

	public override GameObject CreateItem(int index)
	{
		CharacterDB.MetaData meta = metadataCache[index];
		GameObject item = NGUITools.AddChild(targetGrid, itemPrefab);
		item.name = meta.name;
		CacGridItem gridItem = item.GetComponent<CacGridItem>();
		gridItem.metaData = meta;
		gridItem.texturePath = "cac_ui_parts/" + meta.cacTexturePath;
		gridItem.UpdateArt();
		return item;
	}

	protected override void Init()
	{
		if (metadataCache == null)
		{
			RefreshMetadataCache(true);
		}
		base.Init();
		// An empty list still reaches OnInit this way, so OnCacItemsReady is sent even for an
		// empty category.
		if (GetNumItems() == 0)
		{
			OnInit();
		}
	}

	public override void OnInit()
	{
		for (int i = 0; i < createdItems.Count; i++)
		{
			// Columns fill top to bottom using integer division. For example, with
			// gridItemsVertical 2 and 110-unit cells, item 3 goes to (110, -110).
			createdItems[i].transform.localPosition = new Vector3(i / gridItemsVertical * cellWidth, -(i % gridItemsVertical) * cellHeight, 0f);
		}
		gameObject.SendMessageUpwards("OnCacItemsReady", cacCategory);
	}
}
