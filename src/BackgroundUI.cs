/*
 * Shows or hides the child named exactly Cliff under this object.
 */
using UnityEngine;

public class BackgroundUI : MonoBehaviour
{
	public void ShowCliff(bool show)
	{
		NGUITools.SetActive(EB.Util.GetObjectExactMatch(gameObject, "Cliff"), show);
	}
}
