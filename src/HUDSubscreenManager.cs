/*
 * Shows at most one child subscreen: toggling a name flips that child and hides all of its
 * siblings.
 */
using UnityEngine;

public class HUDSubscreenManager : MonoBehaviour
{
	public enum Subscreen
	{
		BoostInventory
	}

	public void Toggle(Subscreen subscreen)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(child.name == subscreen.ToString() && !child.gameObject.activeSelf);
		}
	}
}
