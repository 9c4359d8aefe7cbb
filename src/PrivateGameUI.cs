/*
 * Lets the player type a private game name and then create or join a game with that name. OnStart
 * sets up the play button and name input, replaces Attributes with the defaults and sets HUD
 * visibility. OnSubmitName reduces the name to lowercase letters and digits and updates the play
 * button. OnJoin needs at least three characters; it shows a blocking popup, then requests the
 * game 500 ms later.
 */
using UnityEngine;
using System.Collections;

public class PrivateGameUI : PopupScript 
{

	public System.Collections.Hashtable			Attributes			=	new System.Collections.Hashtable();

	private string 			gameName			=	string.Empty;
	
	public Color 			disabledButtonTint;
	private Color 			defaultButtonTint;
	private UISlicedSprite	buttonBackground;
	/// <summary>
	/// Starts true, so UpdatePlayButton in OnStart sees an empty name, flips it to false and
	/// applies the disabled tint.
	/// </summary>
	private bool			buttonEnabled		=	true;

	protected override void OnStart()
	{
		base.OnStart(); 

		Attributes				=	Misc.CreateDefaultAttributes();


		GameObject goJoinButton = EB.Util.GetObjectExactMatch(this.gameObject, "ButtonPlay");
		ButtonScript joinButton = EB.Util.FindComponent<ButtonScript>(goJoinButton);
		joinButton.onButtonClick += OnJoin;

		GameObject goBg = EB.Util.GetObjectExactMatch(goJoinButton, "Background");
		buttonBackground = EB.Util.FindComponent<UISlicedSprite>(goBg);
		// The original tint is stored before any change so that re-enabling can restore it.
		defaultButtonTint = buttonBackground.color;

		GameObject goInputName = EB.Util.GetObjectExactMatch(this.gameObject, "Input_Name");
		UIInput inputName = EB.Util.FindComponent<UIInput>(goInputName);
		inputName.onSubmit += OnSubmitName;
		
		GameHUD._settings._eVisFlags	=	GameHUD.Settings.Visibility.kChat | GameHUD.Settings.Visibility.kBoosts;

		UpdatePlayButton();
	}

	private string
	SafeName(string src)
	{
		// Only these characters survive. "My Game!" is lowercased and then stripped to "mygame".
		char[]		valid_chars	=	"abcdefghijklmnopqrstuvwxyz0123456789".ToCharArray();
		src	=	src.ToLower();
		for (int i = 0; i < src.Length; )
		{
			if (System.Array.IndexOf<char>(valid_chars, src[i]) < 0)
			{
				// Remove shifts the remaining characters left, so i advances only when a character
				// is kept.
				src = src.Remove(i, 1);
			}
			else
			{
				++i;
			}
		}
		return src;
	}
	
	void OnJoin(GameObject caller)
	{
		// The play button enables at one character but joining needs three, so "ab" leaves the
		// button active and shows the too-short error.
		if(gameName.Length < 3)
		{
			ScreenManager.Instance.Confirmation(
			    false,
				"ID_UI_LOGIN_ERROR_TITLE",
				"ID_UI_PRIVATEGAME_ERROR_NAMESHORT",
			    "ID_UI_COMMON_OK",
				string.Empty,
				null, true);
			
			return;
		}
		
		var gm = EB.Sparx.Hub.Instance.GameManager;
		var pars = new EB.Sparx.GameManager.CreateGameParams();
		
		pars.MaxPlayers = 4;
		pars.PlayerAttributes = Misc.CreatePlayerAttributes();
		pars.Attributes = Attributes;
		
		var br = ScreenManager.Instance.OpenPopup("BlockingUI", true, true, false, true).GetComponent<BlockingUI>();
		br.SetText("ID_UI_ONLINE_SEARCHING_TITLE", "ID_UI_ONLINE_SEARCHING_DESC");
		
		// We need to delay a little because the blocking UI might be a bit slow.
		EB.Coroutines.SetTimeout(()=>{
			// The lambda reads gameName when the timeout fires, not when it is scheduled.
			gm.CreateOrJoinPrivateGame(gameName, pars);
		}, 500);
	}
	
	void OnSubmitName(string text)
	{
		GameObject goInputName = EB.Util.GetObjectExactMatch(this.gameObject, "Input_Name");
		gameName = SafeName( EB.Util.FindComponent<UIInput>(goInputName).text );
		EB.Util.FindComponent<UIInput>(goInputName).text = gameName;
		
		UpdatePlayButton();
	}
	
	void UpdatePlayButton()
	{
		bool allowPlay = (gameName.Length >= 1);
		
		if (allowPlay != buttonEnabled)
		{
			buttonEnabled = allowPlay;
			buttonBackground.color = (buttonEnabled ? defaultButtonTint : disabledButtonTint);
			// Disabling the collider stops the disabled button from receiving clicks.
			buttonBackground.collider.enabled = buttonEnabled;
		}
	}
}
