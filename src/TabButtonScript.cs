/*
 * Tab button that sits under a tab object, which sits among sibling tabs. Selecting one shows its
 * Selected child and hides Unselected, and deselects every other TabButtonScript under the same
 * grandparent. A click selects first, then raises onTabSelected.
 */
using UnityEngine;

public class TabButtonScript : MonoBehaviour
{
	public event EB.Action<GameObject> onTabSelected;

	public void SetSelected(bool selected)
	{
		GameObject tab = transform.parent.gameObject;
		if (selected && tab.transform.parent != null)
		{
			// The search may include this button, which is skipped and shown last.
			foreach (TabButtonScript other in EB.Util.FindAllComponents<TabButtonScript>(tab.transform.parent.gameObject))
			{
				if (other != this)
				{
					other.Show(false);
				}
			}
		}
		Show(selected);
	}

	void Show(bool selected)
	{
		GameObject tab = transform.parent.gameObject;
		SetActive(EB.Util.GetObjectExactMatch(tab, "Selected"), selected);
		SetActive(EB.Util.GetObjectExactMatch(tab, "Unselected"), !selected);
	}

	static void SetActive(GameObject go, bool active)
	{
		if (go != null)
		{
			go.SetActive(active);
		}
	}

	void OnClick()
	{
		SetSelected(true);
		if (onTabSelected != null)
		{
			onTabSelected(gameObject);
		}
	}
}
