/*
 * Currency store popup whose write-only currencyType switches between the hard and soft child
 * pages.
 */
using UnityEngine;

public class StoreCurrencyUI : PopupScript
{
	public CurrencyType currencyType
	{
		set
		{
			// Any other currency value hides both pages.
			ShowPage("HardCurrencyPage", value == CurrencyType.Hard);
			ShowPage("SoftCurrencyPage", value == CurrencyType.Soft);
			EB.Debug.Log("StoreCurrencyUI > showing " + value + " currency");
		}
	}

	void ShowPage(string pageName, bool show)
	{
		GameObject page = EB.Util.GetObjectExactMatch(gameObject, pageName);
		if (page != null)
		{
			page.SetActive(show);
		}
	}
}
