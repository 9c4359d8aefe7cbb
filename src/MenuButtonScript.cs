/*
 * Shows or hides a child named Glare, and does nothing if no such child exists.
 */
using UnityEngine;

public class MenuButtonScript : ButtonScript
{
	public void SetGlareActive(bool active)
	{
		GameObject glare = EB.Util.GetObjectExactMatch(gameObject, "Glare");
		if (glare != null)
		{
			glare.SetActive(active);
		}
	}
}
