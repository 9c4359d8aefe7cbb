/*
 * Purchase popup for one robot part; SetParameters must run before a button is pressed so that the
 * part and its card art are set. Buying deducts soft currency locally first and posts the purchase
 * to the server. On the reply it either refunds, or syncs inventory, closes the popup and
 * refreshes the parent screen. The _busy flag blocks a second buy and the cancel button while a
 * request is in flight.
 */
using EB.Sparx;
using UnityEngine;

public class MyRobotPartUI : MonoBehaviour
{
	CharacterDB.MetaData _part;
	MyRobotUI _parent;
	bool _busy;

	void Awake()
	{
		Button("BuyButton").onButtonClick += OnBuy;
		Button("CancelButton").onButtonClick += OnCancel;
	}

	ButtonScript Button(string name)
	{
		return EB.Util.FindComponent<ButtonScript>(EB.Util.GetObjectExactMatch(gameObject, name));
	}

	public void SetParameters(CharacterDB.MetaData part, MyRobotUI parent)
	{
		_part = part;
		_parent = parent;
		CacUiItem card = EB.Util.FindComponent<CacUiItem>(gameObject);
		card.metaData = part;
		card.UpdateArt();
	}

	void OnBuy(GameObject caller)
	{
		if (_busy || _part.IsOwned || _part.IsLocked)
		{
			return;
		}
		// When funds are short it opens the currency-shortfall popup instead of sending anything;
		// RemoveSoftCurrency leaves the balance untouched in that case.
		if (!Profile.Instance.RemoveSoftCurrency(_part.cost))
		{
			GameObject go = ScreenManager.Instance.OpenPopup("CurrencyInsufficientUI", true, true, false, true);
			if (go != null)
			{
				EB.Util.FindComponent<CurrencyInsufficientUI>(go).SetInfo(CurrencyType.Soft, _part.cost);
			}
			return;
		}
		_busy = true;
		Request request = Hub.Instance.ApiEndPoint.Post("/parts/buy");
		request.AddData("part", _part.name);
		request.AddData("softPaid", _part.cost);
		Hub.Instance.ApiEndPoint.Service(request, EB.SafeAction.Wrap<Response>(this, OnBought));
	}

	void OnBought(Response response)
	{
		_busy = false;
		if (!response.sucessful)
		{
			EB.Debug.LogWarning("MyRobotPartUI > buying {0} failed: {1}", _part.name, response.error);
			// Gives back the amount deducted in OnBuy, because the server did not record the
			// purchase.
			Profile.Instance.AddSoftCurrency(_part.cost);
			return;
		}
		Hub.Instance.InventoryManager.Sync();
		Profile.Instance.MarkTutorialDone("part_bought");
		ScreenManager.Instance.ClosePopup();
		if (_parent != null)
		{
			_parent.RefreshData();
		}
		EB.Sequence.Component.Activate(gameObject, _part.name, typeof(SequenceEvent_OnPurchaseComplete));
	}

	void OnCancel(GameObject caller)
	{
		if (!_busy)
		{
			ScreenManager.Instance.ClosePopup();
		}
	}
}
