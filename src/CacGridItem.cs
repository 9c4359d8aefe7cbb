/*
 * Grid cell for one character part. Setting metaData registers the cell in a static map keyed by
 * part hash, and a later cell with the same hash replaces the earlier entry. Setting null leaves
 * the map unchanged. ClearItems unloads every registered cell that still exists and empties the
 * map. UpdateArt refreshes the name, highlight, equipped and locked markers from metaData and the
 * local player's recipe.
 */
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
		foreach (CacGridItem item in items.Values)
		{
			// Unity's bool conversion skips cells that have already been destroyed.
			if (item)
			{
				item.Unload();
			}
		}
		items.Clear();
	}

	public void UpdateArt()
	{
		// A part counts as equipped when the recipe's slot for its category holds this hash.
		bool equipped = CharacterManager.Instance.LocalPlayer.recipe.GetPart(_metaData.category) == _metaData.hash;
		EB.UIUtils.SetLabelContents(gameObject, "Name", _metaData.friendlyName);
		NGUITools.SetActive(EB.Util.GetObjectExactMatch(gameObject, "Highlight"), isHighlighted);
		NGUITools.SetActive(EB.Util.GetObjectExactMatch(gameObject, "Equipped"), equipped);
		NGUITools.SetActive(EB.Util.GetObjectExactMatch(gameObject, "Locked"), !_metaData.IsOwned && _metaData.IsLocked);
	}

	void OnDestroy()
	{
		Unload();
	}
}
