/*
 * Logs at start whether it opens on the store or on owned weapons.
 */
using UnityEngine;

public class StoreWeaponUI : MonoBehaviour
{
	public bool startInStore = true;

	void Start()
	{
		EB.Debug.Log("StoreWeaponUI > opens on " + (startInStore ? "the store" : "owned weapons"));
	}
}
