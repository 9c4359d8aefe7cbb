using UnityEngine;

public class UITutorialArrow : MonoBehaviour
{
	public string arrowId;

	public void ReregisterArrow(string id)
	{
		arrowId = id;
	}

	public void ShowArrow()
	{
		throw new System.NotImplementedException();
	}

	public void HideArrow()
	{
		throw new System.NotImplementedException();
	}
}
