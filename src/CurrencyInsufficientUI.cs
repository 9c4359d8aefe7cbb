/*
 * Sets the description to the hard- or soft-currency shortage text, formatted with the cost.
 */
using UnityEngine;

public class CurrencyInsufficientUI : PopupScript
{
	public void SetInfo(CurrencyType currencyType, int cost)
	{
		string id = currencyType == CurrencyType.Hard ? "ID_UI_CURRENCY_INSUFFICIENT_HARD" : "ID_UI_CURRENCY_INSUFFICIENT_SOFT";
		EB.UIUtils.SetLabelContents(gameObject, "LabelDescription", EB.Localizer.Format(id, cost));
	}
}
