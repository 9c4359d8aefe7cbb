/*
 * Upgrade popup for one part: it shows the part's tier, cost and progress bar and buys the next
 * tier. SetParameters must run before the upgrade button is pressed, as OnUpgrade reads _part. An
 * upgrade deducts soft currency locally, locks the buttons, spins the wheel and posts
 * /parts/upgrade. A failed response refunds the currency and restores the screen. A successful one
 * re-reads progress, rebuilds the character if this part is equipped, and ends the spin.
 * OnUpgradeShown then unlocks the screen, notifies parentScreen and fires the upgrade-complete
 * sequence event.
 */
using EB.Sparx;
using UnityEngine;

public class UpgradeUI : MonoBehaviour
{
	public GameObject parentScreen;

	CharacterDB.MetaData _part;
	int _progress;
	/// <summary>
	/// Set once an upgrade request is sent and cleared by a failed response or by OnUpgradeShown;
	/// while it is set, OnUpgrade and OnClose do nothing.
	/// </summary>
	bool _busy;
	UpgradeProgressBar _bar;
	UpgradeWheelItem _wheel;

	void Awake()
	{
		_bar = EB.Util.FindComponent<UpgradeProgressBar>(gameObject);
		_wheel = EB.Util.FindComponent<UpgradeWheelItem>(gameObject);
		Button("UpgradeButton").onButtonClick += OnUpgrade;
		Button("CloseButton").onButtonClick += OnClose;
	}

	/// <summary>
	/// Finds the button by exact child name on every call; nothing is cached.
	/// </summary>
	ButtonScript Button(string name)
	{
		return EB.Util.FindComponent<ButtonScript>(EB.Util.GetObjectExactMatch(gameObject, name));
	}

	public void SetParameters(CharacterDB.MetaData part)
	{
		_part = part;
		_progress = Profile.Instance.GetPartUpgradeProgress(part.hash);
		_bar.SetMetadata(part);
		_bar.SetValue(Fraction(_progress));
		_wheel.GetComponent<UILabel>().text = Tier(_progress);
		EB.UIUtils.SetLabelContents(gameObject, "Name", part.friendlyName);
		Refresh();
	}

	void Refresh()
	{
		bool more = _progress < _part.numUpgradeStars;
		EB.UIUtils.SetLabelContents(gameObject, "Cost", more ? Cost().ToString() : string.Empty);
		_bar.SetNextUpgrade(Fraction(_progress + 1));
		NGUITools.SetActive(Button("UpgradeButton").gameObject, more);
		Button("UpgradeButton").SetEnabled(true);
		Button("CloseButton").SetEnabled(true);
	}

	int Cost()
	{
		// This is integer maths: with cost 251 and progress 2, 251 / 2 = 125, times 3 = 375, plus
		// 100 gives 475.
		return _part.cost / 2 * (_progress + 1) + 100;
	}

	float Fraction(int progress)
	{
		// Max keeps a part with zero stars from dividing by zero; with 5 stars, progress 2 gives
		// 0.4.
		return (float)progress / Mathf.Max(1, _part.numUpgradeStars);
	}

	static string Tier(int progress)
	{
		return EB.Localizer.Format("ID_UI_UPGRADE_TIER", progress);
	}

	void OnUpgrade(GameObject caller)
	{
		// Cost is taken once and passed into the callback, so a failure refunds exactly what was
		// deducted and sent as softPaid.
		int cost = Cost();
		if (_busy || _progress >= _part.numUpgradeStars)
		{
			return;
		}
		// Currency leaves the local profile before the server is asked; when removal returns
		// false, the insufficient-currency popup is given the full cost instead.
		if (!Profile.Instance.RemoveSoftCurrency(cost))
		{
			GameObject go = ScreenManager.Instance.OpenPopup("CurrencyInsufficientUI", true, true, false, true);
			if (go != null)
			{
				EB.Util.FindComponent<CurrencyInsufficientUI>(go).SetInfo(CurrencyType.Soft, cost);
			}
			return;
		}
		_busy = true;
		Button("UpgradeButton").SetEnabled(false);
		Button("CloseButton").SetEnabled(false);
		EnableRings(true);
		_wheel.SetChangeColorOnEnd();
		_wheel.StartSpin(0f, Tier(_progress), Tier(_progress + 1));
		Request request = Hub.Instance.ApiEndPoint.Post("/parts/upgrade");
		request.AddData("part", _part.name);
		request.AddData("softPaid", cost);
		Hub.Instance.ApiEndPoint.Service(request, EB.SafeAction.Wrap(this, (Response response) => OnUpgraded(response, cost)));
	}

	void OnUpgraded(Response response, int cost)
	{
		if (!response.sucessful)
		{
			EB.Debug.LogWarning("UpgradeUI > upgrade of {0} failed: {1}", _part.name, response.error);
			Profile.Instance.AddSoftCurrency(cost);
			_wheel.ForceEndSpin();
			_wheel.GetComponent<UILabel>().text = Tier(_progress);
			_busy = false;
			EnableRings(false);
			Refresh();
			return;
		}
		Hub.Instance.InventoryManager.Sync();
		// Progress is re-read from Profile rather than incremented here.
		_progress = Profile.Instance.GetPartUpgradeProgress(_part.hash);
		CharacterDB.Recipe recipe = CharacterManager.Instance.LocalPlayer.recipe;
		// The local character is rebuilt at the new tier only when this part is the one equipped
		// in its category.
		if (recipe.GetPart(_part.category) == _part.hash)
		{
			recipe.SetPart(_part, _progress);
			CharacterManager.Instance.UpdateLocalCharacter();
		}
		_wheel.EndSpin(0.5f);
	}

	void EnableRings(bool enable)
	{
		NGUITools.SetActive(EB.Util.GetObjectExactMatch(gameObject, "Rings"), enable);
	}

	void StartProgressAnimation()
	{
		_bar.ShowUpgrade(Fraction(_progress), OnUpgradeShown);
	}

	void OnUpgradeShown()
	{
		_busy = false;
		Refresh();
		if (parentScreen != null)
		{
			// DontRequireReceiver lets parentScreen lack any of these handlers without an error.
			parentScreen.SendMessage("OnInventoryUpdated", null, SendMessageOptions.DontRequireReceiver);
			parentScreen.SendMessage("RefreshPartsData", null, SendMessageOptions.DontRequireReceiver);
			parentScreen.SendMessage("UpdateAttributes", null, SendMessageOptions.DontRequireReceiver);
		}
		EB.Sequence.Component.Activate(gameObject, new SequenceEvent_OnUpgradeComplete.PartEventInfo((int)_part.category, _progress), typeof(SequenceEvent_OnUpgradeComplete));
	}

	void RunTutorial(bool run)
	{
		UITutorialArrow arrow = EB.Util.FindComponent<UITutorialArrow>(gameObject);
		if (run)
		{
			arrow.ShowArrow();
		}
		else
		{
			arrow.HideArrow();
		}
	}

	void OnClose(GameObject caller)
	{
		if (!_busy)
		{
			ScreenManager.Instance.ClosePopup();
		}
	}
}
