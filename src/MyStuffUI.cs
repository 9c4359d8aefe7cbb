/*
 * Hub screen that leads to the weapon store, boost store, stats, robot parts and back to the
 * previous popup. Most buttons start an outro transition, and its callback (an OnExitTo method)
 * opens the next popup. _transitioning drops clicks while a transition runs. It is cleared only
 * when the intro started by OnOpenPopup finishes, so OnOpenPopup must run before these buttons
 * respond.
 */
using UnityEngine;

public class MyStuffUI : MonoBehaviour
{
	/// <summary>
	/// Starts true, so clicks before the first intro finishes are ignored.
	/// </summary>
	bool _transitioning = true;

	public void OnOpenPopup()
	{
		ScreenManager.Instance.FadeOut(null);
		_transitioning = true;

		// When the intro ends, input is unlocked and the screen-opened sequence event is raised.
		EBUI_TransitionManager.Instance.RunIntroTransitions(this.gameObject, () => {
			_transitioning = false;
       		EB.Sequence.Component.Activate(gameObject, typeof(MyStuffUI).Name, typeof(SequenceEvent_OnScreenOpened));
		});
	}

	void Start ()
	{
		//	add back button subscription
		EB.Util.GetObjectExactMatch(this.gameObject, "BackButton").GetComponent<ButtonScript>().onButtonClick			+= OnBack;
		EB.Util.GetObjectExactMatch(this.gameObject, "BoostButton").GetComponent<MenuButtonScript>().onButtonClick		+= OnBoosts;
		EB.Util.GetObjectExactMatch(this.gameObject, "WeaponButton").GetComponent<MenuButtonScript>().onButtonClick	+= OnWeapons;
		EB.Util.GetObjectExactMatch(this.gameObject, "MyStatsButton").GetComponent<MenuButtonScript>().onButtonClick	+= OnMyStats;
		EB.Util.GetObjectExactMatch(this.gameObject, "PartsButton").GetComponent<MenuButtonScript>().onButtonClick		+= OnParts;
	}

	void OnWeapons(GameObject g)
	{
		if (!_transitioning)
		{
			_transitioning = true;

			// Setting the flag first means a second click cannot start a second outro.
			EBUI_TransitionManager.Instance.RunOutroTransitions(this.gameObject, OnExitToWeapons);
		}
	}

	public void OnExitToWeapons()
	{
		GameObject go = ScreenManager.Instance.OpenPopup("StoreWeaponUI", false, false, false, true);

		StoreWeaponUI storeWeapon = EB.Util.FindComponent<StoreWeaponUI>(go);
		storeWeapon.startInStore = false;
	}

	void OnMembership(GameObject g)
	{
		EB.Debug.Log("OnMembership is not yet implemented", this);
	}

	void OnBoosts(GameObject g)
	{
		if (!_transitioning)
		{
			_transitioning = true;

			EBUI_TransitionManager.Instance.RunOutroTransitions(this.gameObject, OnExitToBoost);
		}
	}

	public void OnExitToBoost()
	{
		ScreenManager.Instance.OpenPopup("StoreBoostUI", false, false, false, true);
	}

	public void OnExitToPrevious()
	{
		ScreenManager.Instance.ClosePopup();
	}

	void OnBack ( GameObject g )
	{
		if (!_transitioning)
		{
			_transitioning = true;

			EBUI_TransitionManager.Instance.RunOutroTransitions(this.gameObject, OnExitToPrevious);
		}
	}
	
	void OnMyStats ( GameObject g )
	{
		// Has no _transitioning check, so it opens even during a transition.
		ScreenManager.Instance.OpenPopup("MyRobotStatsUI", true, true, false, true);
	}

	/// <summary>
	/// Returns true only when the hub is Online. Offline starts a login and returns false, so the
	/// click is dropped; any other state also returns false.
	/// </summary>
	bool RequireLogin ()
	{
		EB.Sparx.HubState hubState = EB.Sparx.Hub.Instance.State;
		switch (hubState)
		{
			case EB.Sparx.HubState.Online:
				return true;

			case EB.Sparx.HubState.Offline:
				Setup.Instance.Login(false);
				return false;

			default:
				return false;
		}
	}

	void 
	OnParts ( GameObject g )
	{
		// RequireLogin runs first, so an offline click starts a login even while a transition is
		// running.
		if (RequireLogin() && !_transitioning)
		{
			_transitioning = true;
			EBUI_TransitionManager.Instance.RunOutroTransitions(this.gameObject, OnExitToParts);
		}
	}

	public void OnExitToParts()
	{
		// The parts screen opens inside the FadeIn callback, after the fade, and is set to show
		// owned parts.
		ScreenManager.Instance.FadeIn(delegate() {
			GameObject		go	=	ScreenManager.Instance.OpenPopup("MyRobotUI", false, false, false, true);
			go.GetComponent<MyRobotUI>().showOwned = true;
		});
	}
}
