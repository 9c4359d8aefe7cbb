using UnityEngine;

public class OptionsUI : PopupScript 
{
	GameObject audioIconState;
	UILabel label;

	protected bool  soundEnabled
	{
		// Any nonzero stored value means sound is on.
		get			{	return EB.Options.sound != 0 ; }
		set			{ 	EB.Options.sound = value ? 1 : 0;  } 
	}

	// flag to determine whether user has clicked on a button that changes the login state
	// used to block pnos url being pushed on the stack
	bool _loginChangeInProgress = false;

	protected override void OnStart()
	{
        EB.Debug.Log("ON START!");
        base.OnStart();
		
		// The result is discarded; the audio button is looked up again further down.
		EB.Util.GetObjectExactMatch (this.gameObject, "AudioButton");

		GameObject logoutButton = EB.Util.GetObjectExactMatch(this.gameObject, "LogoutButton");
		logoutButton.GetComponent<ButtonScript>().onButtonClick += OnLogout;

		label 	= EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(EB.Util.GetObjectExactMatch(this.gameObject, "logout") , "PrivetorIdTitle"));
		label.text	= EB.Localizer.GetString("ID_UI_LOGIN_SELECT_TITLE");


		// Both the logout and upgrade groups hold a child named "PrivetorIdTitle", so each lookup
		// is scoped to its group object.
		var upgradeButton = EB.Util.GetObjectExactMatch(this.gameObject, "UpgradeButton");
		upgradeButton.GetComponent<ButtonScript>().onButtonClick += OnUpgrade;
		
		label 	= EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(EB.Util.GetObjectExactMatch(this.gameObject, "upgrade") , "PrivetorIdTitle"));
		label.text	= EB.Localizer.GetString("ID_UI_LOGIN_SELECT_TITLE");

		GameObject watchButton = EB.Util.GetObjectExactMatch(this.gameObject, "WatchButton");
		watchButton.GetComponent<ButtonScript>().onButtonClick += OnWatch;
		label 	= watchButton.GetComponentInChildren<UILabel>();
		label.text	= EB.Localizer.GetString("ID_UI_OPTIONS_WATCH");
		label 		= EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(EB.Util.GetObjectExactMatch(this.gameObject, "Intro") , "IntroVideoTitle"));
		label.text	= EB.Localizer.GetString("ID_UI_OPTIONS_INTRO_VIDEO");

		GameObject helpButton = EB.Util.GetObjectExactMatch(this.gameObject, "HelpButton");
		helpButton.GetComponent<ButtonScript>().onButtonClick += OnHelp;
		label 	= EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(EB.Util.GetObjectExactMatch(this.gameObject, "Help") , "HelpTitle"));
		label.text	= EB.Localizer.GetString("ID_UI_OPTIONS_HELP");
	

		ButtonScript audioButton = EB.Util.GetObjectExactMatch (this.gameObject, "AudioButton").GetComponent<ButtonScript>();
		audioIconState = EB.Util.GetObjectExactMatch(this.gameObject, "IconOff");
		audioButton.onButtonClick += OnToggleAudio;
		label 	= EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(EB.Util.GetObjectExactMatch(this.gameObject, "Sound") , "SoundTitle"));
		label.text	= EB.Localizer.GetString("ID_UI_OPTIONS_SOUND");

		Refresh();
	}

	// called when a user clicks on the back button or when triggered from code.
	protected override void OnClose()
	{
		// don't allow the user to click on the back button when a button that changes the login state has been clicked on
		// this prevents the pnos web page from being pushed twice.
		if (_loginChangeInProgress)
		{
			return;
		}

		base.OnClose();
	}

	//	called when set active
	public  void OnFocusPopup ()
	{

		ScreenManager.Instance.FadeOut(null);
	}

	private void
	Refresh()
	{
        EB.Debug.Log("ON START333!");
		// The upgrade, logout and help groups are rebuilt from the login state: email users see
		// logout, while guests and logged-out users see upgrade.
		bool isLoggedIn = EB.Sparx.Hub.Instance.LoginManager.LoginState == EB.Sparx.LoginState.Online;

		GameObject logoutObj	= EB.Util.GetObjectExactMatch(this.gameObject, "logout");
		GameObject upgradeObj 	= EB.Util.GetObjectExactMatch(this.gameObject, "upgrade");
		GameObject helpObj 		= EB.Util.GetObjectExactMatch(this.gameObject, "Help");

		if (isLoggedIn)
		{
			// logged in
			string 		privetorId 	= "ID_UI_OPTIONS_GUEST_ID";
			EB.Sparx.User		localUser	= EB.Sparx.Hub.Instance.LoginManager.LocalUser;
			if (localUser.HasEmail)
			{
				privetorId 		= localUser.Email;
				NGUITools.SetActive(upgradeObj, false);
				NGUITools.SetActive(logoutObj, true);

			}
			else
			{
				NGUITools.SetActive(upgradeObj, true);
				NGUITools.SetActive(logoutObj, false);
			}
			helpObj.SetActive(true);  

			EB.UIUtils.SetLabelContents(this.gameObject, "UpgradeButton", "ID_UI_OPTIONS_PRIVETOR_UPGRADE");
			EB.UIUtils.SetLabelContents(this.gameObject, "PrivetorId", privetorId);  
		}
		else
		{
			EB.UIUtils.SetLabelContents(this.gameObject, "UpgradeButton", "ID_UI_OPTIONS_PRIVETOR_LOGIN");
			helpObj.SetActive(false);  
			NGUITools.SetActive(logoutObj, false);
			NGUITools.SetActive(upgradeObj, true);

			// While a login or logout is pending, the upgrade button stays disabled so it can't be
			// pressed twice.
			if (_loginChangeInProgress)
			{
				ButtonScript btnScript = upgradeObj.GetComponentInChildren<ButtonScript>();
				btnScript.SetEnabled(false);
			}
		}

		RefreshAudioState();
	} // Refresh()

	public void
	RefreshAudioState()
	{
		// The "IconOff" overlay is shown only while sound is disabled.
		NGUITools.SetActive(audioIconState, !soundEnabled);
	}

	private void 
	OnToggleAudio ( GameObject caller)
	{
		//don't do anything until we have finished logging out.
		if (_loginChangeInProgress)
		{
			return;
		}

		// Writes through to EB.Options.sound as 1 or 0.
		soundEnabled = !soundEnabled; 
		RefreshAudioState();
	}

	void OnLogout(GameObject caller)
	{
		//don't do anything until we have finished logging out.
		if (_loginChangeInProgress)
		{
			return;
		}

		ScreenManager.Instance.Confirmation(
										false,
	                              		"ID_UI_OPTIONS_LOGOUT_CONFIRM_TITLE",
										"ID_UI_OPTIONS_LOGOUT_CONFIRM_HINT",
	                              		"ID_UI_COMMON_YES",
										"ID_UI_COMMON_NO", OnConfirmLogout, true);
	}

	void OnHelp(GameObject caller)
	{
		//don't do anything until we have finished logging out.
		if (_loginChangeInProgress)
		{
			return;
		}

		HomeUI.OpenWebPage(HomeUI.PageType.Help, false);
	}

	void OnConfirmLogout(ConfirmationDialogUI.ButtonIds buttonId)
	{
		// Left is the first button, "ID_UI_COMMON_YES".
		if (buttonId == ConfirmationDialogUI.ButtonIds.Left)
		{
		 	EB.Sparx.Hub.Instance.LoginManager.Logout();
			// Set before Refresh so the upgrade button is disabled and the other buttons and back
			// are blocked until the frontend returns after 1000 ms.
			_loginChangeInProgress = true;
			Refresh();
			EB.Coroutines.SetTimeout(Setup.Instance.ReturnToFrontendScreen, 1000);
		}
	}

	void 
	OnChildScreenOSBackButtonPressed()
	{
		// Clears the pending flag when a child screen is backed out of, which unblocks this
		// screen's buttons.
		_loginChangeInProgress = false;
	}

	void 
	OnUpgrade ( GameObject caller)
	{

		//don't do anything until we have finished logging out.
		if (_loginChangeInProgress)
		{
			return;
		}
	
		if (EB.Sparx.Hub.Instance.LoginManager.LoginState == EB.Sparx.LoginState.Online)
		{
		    EB.Sparx.Hub.Instance.LoginManager.Upgrade();
		}
		else
		{
			EB.Sparx.Hub.Instance.LoginManager.Login(false);
		}

		// Set after either path, so every button on this screen stays blocked until the
		// frontend returns after 1000 ms, as after a logout.
		_loginChangeInProgress = true;
		EB.Coroutines.SetTimeout(Setup.Instance.ReturnToFrontendScreen, 1000);
	}

	
	void OnWatch(	GameObject caller )
	{
		//don't do anything until we have finished logging out.
		if (_loginChangeInProgress)
		{
			return;
		}
		
		ScreenManager.Instance.OpenPopup("IntroSequenceUI", true, true, false, true);
	}

}
