using UnityEngine;

public class UpgradeUI : MonoBehaviour
{
	public GameObject parentScreen;

	public void SetParameters(CharacterDB.MetaData part)
	{
		throw new System.NotImplementedException();
	}
}
