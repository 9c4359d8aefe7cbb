using System.Collections.Generic;
using UnityEngine;

public class TableHelperUI : MonoBehaviour
{
	private List<GameObject> items = new List<GameObject>();
	private int maxVisibleItems;
	private int delta;

	public void SetMaxVisibleItems(int count)
	{
		maxVisibleItems = count;
	}

	public void SetDelta(int step)
	{
		delta = step;
	}

	public void Clear()
	{
		items.Clear();
	}

	public void AddItem(GameObject item)
	{
		items.Add(item);
	}

	public void CenterOnCurrentItem()
	{
		throw new System.NotImplementedException();
	}

	public void Refresh()
	{
		throw new System.NotImplementedException();
	}

	public void OnScrollLeft()
	{
		throw new System.NotImplementedException();
	}

	public void OnScrollRight()
	{
		throw new System.NotImplementedException();
	}
}
