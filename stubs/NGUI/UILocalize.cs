// Stand-in for NGUI's UILocalize: sets its label's text from the string table by key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		GetComponent<UILabel>().text = EB.Localizer.GetString(key);
	}
}
