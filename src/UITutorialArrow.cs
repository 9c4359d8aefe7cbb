/*
 * Shows or hides the arrow by activating or deactivating each direct child, leaving this object
 * itself untouched.
 */
using UnityEngine;

public class UITutorialArrow : MonoBehaviour
{
	public void ReregisterArrow(string id)
	{
	}

	public void ShowArrow()
	{
		SetShown(true);
	}

	public void HideArrow()
	{
		SetShown(false);
	}

	void SetShown(bool shown)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(shown);
		}
	}
}
