/*
 * Status bar that refreshes the soft currency, hard currency and energy labels every frame from
 * the profile, and opens the currency store from its store button.
 */
using UnityEngine;

public class StatusBarUI : MonoBehaviour
{
	public bool checkSoftCurrency { get; set; }
	public bool blockCurrencyStoreForUi { get; set; }

	UILabel _soft;
	UILabel _hard;
	UILabel _energy;

	void Awake()
	{
		checkSoftCurrency = true;
		_soft = EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(gameObject, "SoftCurrency"));
		_hard = EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(gameObject, "HardCurrency"));
		_energy = EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(gameObject, "Energy"));
		EB.Util.FindComponent<ButtonScript>(EB.Util.GetObjectExactMatch(gameObject, "StoreButton")).onButtonClick += OnStore;
	}

	void Update()
	{
		Profile profile = Profile.Instance;
		// When checkSoftCurrency is cleared, the soft currency label keeps whatever it last
		// showed.
		if (checkSoftCurrency)
		{
			_soft.text = profile.SoftCurrency.ToString();
		}
		_hard.text = profile.HardCurrency.ToString();
		// Energy reads as current over maximum, for example 3/5.
		_energy.text = profile.Energy + "/" + profile.EnergyMax;
	}

	void OnStore(GameObject caller)
	{
		// Only one store popup opens at a time, and blockCurrencyStoreForUi disables the button
		// entirely.
		if (!blockCurrencyStoreForUi && ScreenManager.Instance.FindPopup("StoreCurrencyUI") == null)
		{
			ScreenManager.Instance.OpenPopup("StoreCurrencyUI", false, true, false, true);
		}
	}

	public void UpdateHoFElements(bool show)
	{
		GameObject hof = EB.Util.GetObjectExactMatch(gameObject, "HoF");
		hof.SetActive(show);
		EB.UIUtils.SetLabelContents(hof, "Level", Profile.Instance.Level.ToString());
	}
}
