using UnityEngine;

/// <summary>
/// Example script showing how you can easily implement attachment points in instantiated prefabs.
/// Simply add this script to an empty child object in your prefab.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Update the visible prefab.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// The same prefab keeps the current instance; a different prefab or null destroys it
		// first.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform c = mChild.transform;
				// Local values are reset after parenting so the child sits on the point at unit
				// scale.
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
