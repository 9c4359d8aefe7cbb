using UnityEngine;

public class CacUiItem : MonoBehaviour
{
	public ButtonScript buyButton;
	public ButtonScript equipButton;
	public ButtonScript upgradeButton;
	public CharacterDB.MetaData metaData;

	public void UpdateArt()
	{
		throw new System.NotImplementedException();
	}
}
