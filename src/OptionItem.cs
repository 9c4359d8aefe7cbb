/*
 * Flips a named 0/1 option on click and shows the "Cross" sprite when the option is 0.
 */
using UnityEngine;


public class OptionItem : MonoBehaviour {

	public string Name = string.Empty;
	public int DefaultValue = 1;
	
	private UISprite _cross;

	private void
	Awake ()
	{
		_cross = EB.Util.GetObjectExactMatch(this.gameObject, "Cross").GetComponent<UISprite>();
		UpdateSprite();
	}

	private void
	OnClick ()
	{
		int			option = EB.Options.GetOption(Name, DefaultValue);
		// Any positive value becomes 0, and 0 or less becomes 1. With the default 1 the first
		// click stores 0 and shows the cross.
		option = (option > 0) ? 0 : 1;
		EB.Options.SetOption(Name, option);
		UpdateSprite();
	}

	private void
	UpdateSprite ()
	{
		int			option = EB.Options.GetOption(Name, DefaultValue);
		_cross.enabled = (option == 0);
	}

}
