/*
 * Scrolls a clipped UIPanel of equally spaced items in steps of delta, aligning the chosen item
 * with the leftmost visible slot. Items must be added and both SetMaxVisibleItems and SetDelta
 * given positive values, or every scroll call does nothing.
 */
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
		MoveTo(Current());
	}

	public void Refresh()
	{
		MoveTo(0);
	}

	public void OnScrollLeft()
	{
		MoveTo(Current() - delta);
	}

	public void OnScrollRight()
	{
		MoveTo(Current() + delta);
	}

	UIPanel Panel()
	{
		// Destroyed items are pruned first, and the panel is taken from the first item's parent.
		items.RemoveAll(i => i == null);
		return items.Count == 0 || delta <= 0 || maxVisibleItems <= 0 ? null : items[0].transform.parent.GetComponent<UIPanel>();
	}

	float ViewLeft(UIPanel panel)
	{
		Vector4 clip = panel.clipRange;
		// Clip left edge plus half a slot, where a slot is the width over the visible count times
		// delta: clip x 0, width 400, 4 visible, delta 1 gives -200 + 50 = -150.
		return clip.x - clip.z / 2 + clip.z * delta / maxVisibleItems / 2;
	}

	int Current()
	{
		UIPanel panel = Panel();
		int best = 0;
		// Only every delta-th item is a candidate, so the result stays aligned to scroll steps.
		for (int i = 0; panel != null && i < items.Count; i += delta)
		{
			if (Mathf.Abs(items[i].transform.localPosition.x - ViewLeft(panel)) < Mathf.Abs(items[best].transform.localPosition.x - ViewLeft(panel)))
			{
				best = i;
			}
		}
		return best;
	}

	void MoveTo(int index)
	{
		UIPanel panel = Panel();
		if (panel == null)
		{
			return;
		}
		// The last start index is rounded up to a multiple of delta: 10 items, 4 visible, delta 4
		// gives (10 - 4 + 3) / 4 * 4 = 8.
		int last = Mathf.Max(0, (items.Count - maxVisibleItems + delta - 1) / delta * delta);
		index = Mathf.Clamp(index, 0, last);
		float shift = items[index].transform.localPosition.x - ViewLeft(panel);
		// The panel moves against the clip offset, so the content slides on screen while the clip
		// window follows it.
		panel.transform.localPosition -= new Vector3(shift, 0f, 0f);
		Vector4 clip = panel.clipRange;
		clip.x += shift;
		panel.clipRange = clip;
		UIScrollBar bar = EB.Util.FindComponent<UIScrollBar>(gameObject);
		if (bar != null)
		{
			bar.scrollValue = last == 0 ? 0f : (float)index / last;
		}
	}
}
