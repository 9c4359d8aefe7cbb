/*
 * Base for grids whose subclasses supply the item count, the item objects and a default index.
 * Init creates the items starting at the default index and wrapping round. Each item gets a zero
 * position and unit scale, and its GridItem is loaded. Reset destroys the items and runs Init
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GridItemFactory : MonoBehaviour {
		
	public int gridItemsHorizontal = 1;
	public int gridItemsVertical = 1;
	public GameObject itemPrefab;
	public GameObject targetGrid;
	
	private UIPanel panel;
	
	public abstract int GetNumItems();
	public abstract GameObject CreateItem(int index);
	public abstract int GetDefaultIndex();
	public abstract void OnInit();
	
	protected List<GameObject> createdItems = new List<GameObject>();
	
	public virtual void Reset()
	{
		foreach(GameObject obj in createdItems)
		{
			obj.transform.parent = null;
			UnityEngine.Object.Destroy(obj);
		}
		createdItems = null;
		Init();
	}
	
	protected virtual void Start()
	{
		Init();
	}

	protected void Cleanup(GameObject item)
	{
		UIPanel panel = item.GetComponent<UIPanel>();
		if (panel != null)
		{
			// Only the item's own UIPanel is destroyed; the item object itself is kept.
			UnityEngine.Object.Destroy(panel); // have it inherit the panel in the grid item prefab instead
		}
	}
	
	protected virtual void Init()
	{
		createdItems = new List<GameObject>();
		
		panel = GetComponent<UIPanel>();
	
		int numItems = GetNumItems();
		if (numItems == 0)
		{
			return;
		}
		
		int startIndex = this.GetDefaultIndex();
			
		// With 5 items and a default index of 2, items are added in the order 2, 3, 4, 0, 1.
		for (int i = startIndex; i < numItems; ++i)
		{
			AddItemWithIndex(i);
		}
		
		for (int i = 0; i < startIndex; ++i)
		{
			AddItemWithIndex(i);
		}
		
		OnInit();
	}
	
	private void AddItemWithIndex(int i)
	{
		var item = CreateItem(i);
		
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		
		if(item == null)
		{
			EB.Debug.Log ("ERROR ITEM");
		}
		
		var gridItem = item.GetComponent<GridItem>();
		if (gridItem==null)
		{
			EB.Debug.Log ("ERROR G");
		}
		gridItem.Load();
		
		createdItems.Add(item);
	}
	
}
