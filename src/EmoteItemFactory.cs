/*
 * Supplies emote items to a grid: the item count is the EmoteManager emote count, and each created
 * item is named and filled with its emote, or marked empty. OnInit tells ancestor objects that the
 * items are ready.
 */
using UnityEngine;

public class EmoteItemFactory : GridItemFactory
{
	public override int GetNumItems()
	{
        return EmoteManager.Instance.Emotes.Length;
    }

	public override int GetDefaultIndex()
	{
		return 0;
	}

	public override GameObject CreateItem( int index )
	{
		GameObject go = NGUITools.AddChild(targetGrid.gameObject, itemPrefab);	
		EmoteUiItem item = EB.Util.FindComponent<EmoteUiItem>(go);
		Cleanup(go);

        // set actual emote name
        string emoteName = string.Empty;
        // An index at or beyond the emote count gets an empty placeholder, which lets grids with
        // more slots than emotes fill the rest.
        if (index < GetNumItems())
        {
            emoteName = EmoteManager.Instance.Emotes[index];
            
            item.emoteName = emoteName;
            go.name = string.Format("[{0}]{1} {2}", index, itemPrefab.name, emoteName);
            item.isEmpty = false;
        }
        else
        {
            go.name = string.Format("[{0}]{1} {2}", index, itemPrefab.name, "(empty)");
            item.isEmpty = true;
        }

		return go;
	}	

	public override void OnInit()
	{
        // SendMessageUpwards notifies this object and its ancestors, passing this factory.
        gameObject.SendMessageUpwards("OnEmoteItemsReady", this);
	}
}
