/*
 * Drives the front-end popups through the screen manager as a player would: it opens a popup,
 * clicks named children, presses Escape and types into inputs, stepping the host after each action
 * so transitions settle. Results are read back from the popup stack, label texts, active flags,
 * options, login state and the game server's saves and balances. Every test starts the game first
 * except the last unlocks test, which builds Setup itself to catch the state before the first
 * load. Most tests end by asserting that the host logged no errors.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using EB.Sparx;
using UnityEngine;

public class MenusTests : HostTest
{
	/// <summary>
	/// Steps three times after opening so the popup's children are in place before tests look them
	/// up by name.
	/// </summary>
	static GameObject Open(string name)
	{
		GameObject go = ScreenManager.Instance.OpenPopup(name, true, true, false, true);
		Host.Step(3);
		return go;
	}

	static GameObject Find(GameObject root, string name)
	{
		return EB.Util.GetObjectExactMatch(root, name);
	}

	static void Click(GameObject root, string name)
	{
		// Three steps after the click let the handler run, along with any popup it opens.
		UICamera.Click(Find(root, name));
		Host.Step(3);
	}

	static string Text(GameObject root, string name)
	{
		return EB.Util.FindComponent<UILabel>(Find(root, name)).text;
	}

	static string Stack()
	{
		// The stack is reversed so the string reads from the first-opened popup up to the top one,
		// as in "MyStuffUI,StoreWeaponUI".
		return string.Join(",", ScreenManager.Instance.GetPopupStack().Select(p => p.name).Reverse());
	}

	internal static void Escape()
	{
		// Key down and key up each get their own step, so the press and the release fall on
		// separate steps.
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
	}

	[Fact]
	public void MyStuffOpensWeaponsBoostsStatsAndBackCloses()
	{
		StartGame();
		GameObject myStuff = Open("MyStuffUI");
		Click(myStuff, "WeaponButton");
		Assert.Equal("MyStuffUI,StoreWeaponUI", Stack());
		// Weapons from My Stuff opens the weapon store with startInStore off; stats then stacks on
		// top of it.
		Assert.False(ScreenManager.Instance.FindPopup("StoreWeaponUI").GetComponent<StoreWeaponUI>().startInStore);
		Click(myStuff, "MyStatsButton");
		Assert.Equal("MyStuffUI,StoreWeaponUI,MyRobotStatsUI", Stack());

		// Returning to the front end puts HomeUI under the stack, so the boost flow is checked
		// from the home screen.
		Setup.Instance.ReturnToFrontendScreen();
		myStuff = Open("MyStuffUI");
		Click(myStuff, "BoostButton");
		Assert.Equal("HomeUI,MyStuffUI,StoreBoostUI", Stack());
		// Escape and then Back unwind both popups down to HomeUI alone.
		Escape();
		Host.Step(3);
		Click(myStuff, "BackButton");
		Assert.Equal("HomeUI", Stack());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MyStuffPartsSignsInFirstThenOpensTheOwnedParts()
	{
		StartGame();
		Hub.Instance.LoginManager.Logout();
		GameObject myStuff = Open("MyStuffUI");
		// While signed out, the first tap only starts connecting and opens nothing; once online,
		// the same tap must be made again.
		UICamera.Click(Find(myStuff, "PartsButton"));
		Assert.Equal(HubState.Connecting, Hub.Instance.State);
		Host.Step(3);
		Assert.Equal(HubState.Online, Hub.Instance.State);
		Assert.Equal("MyStuffUI", Stack());

		UICamera.Click(Find(myStuff, "PartsButton"));
		// Reached from My Stuff, MyRobotUI opens with showOwned set.
		Host.Wait(0.5f);
		Assert.Equal("MyStuffUI,MyRobotUI", Stack());
		Assert.True(ScreenManager.Instance.FindPopup("MyRobotUI").GetComponent<MyRobotUI>().showOwned);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsShowGuestLayoutToggleSoundAndOptionItems()
	{
		StartGame();
		// Sound and vibration start on, so each toggle is seen going to 0.
		EB.Options.sound = 1;
		EB.Options.SetOption("vibration", 1);
		GameObject options = Open("OptionsUI");
		// A guest sees Upgrade and Help but no Logout, and the id label reads Guest.
		Assert.True(Find(options, "upgrade").activeSelf);
		Assert.False(Find(options, "logout").activeSelf);
		Assert.True(Find(options, "Help").activeSelf);
		Assert.Equal("Guest", Text(options, "PrivetorId"));
		Assert.Equal("Upgrade Account", Text(options, "UpgradeButton"));
		Assert.Equal("Sound", Text(options, "SoundTitle"));
		Assert.False(Find(options, "IconOff").activeSelf);

		Click(options, "AudioButton");
		Assert.Equal(0, EB.Options.sound);
		Assert.True(Find(options, "IconOff").activeSelf);

		// The cross sprite is disabled while vibration is on and enabled once it is off.
		UISprite cross = Find(options, "Cross").GetComponent<UISprite>();
		Assert.False(cross.enabled);
		Click(options, "VibrationButton");
		Assert.Equal(0, EB.Options.GetOption("vibration", 1));
		Assert.True(cross.enabled);
		Click(options, "VibrationButton");
		Assert.Equal(1, EB.Options.GetOption("vibration", 1));

		// Help only reports through the console, so stdout is swapped for a StringWriter around
		// the click and put back before asserting.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Click(options, "HelpButton");
		Console.SetOut(console);
		Assert.Contains("OpenWebPage Help", log.ToString());

		// Watch pushes the intro sequence over Options instead of replacing it.
		Click(options, "WatchButton");
		Assert.Equal("OptionsUI,IntroSequenceUI", Stack());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsUpgradeThenLogoutWithConfirmationReturnsToFrontendAfterASecond()
	{
		StartGame();
		EB.Options.sound = 1;
		GameObject options = Open("OptionsUI");
		// Upgrade gives the local user an email. The audio click after it leaves sound at 1, and a
		// second later Options has closed back to HomeUI.
		Click(options, "UpgradeButton");
		Assert.True(Hub.Instance.LoginManager.LocalUser.HasEmail);
		Click(options, "AudioButton");
		Assert.Equal(1, EB.Options.sound);

		Host.Wait(1f);
		Assert.Equal("HomeUI", Stack());
		options = Open("OptionsUI");
		// Reopened with an email, Options switches to the Logout layout and shows the email as the
		// id.
		Assert.True(Find(options, "logout").activeSelf);
		Assert.False(Find(options, "upgrade").activeSelf);
		Assert.Equal(Hub.Instance.LoginManager.LocalUser.Email, Text(options, "PrivetorId"));

		Click(options, "LogoutButton");
		GameObject dialog = ScreenManager.Instance.FindPopup("ConfirmationDialogUI");
		// In the confirmation dialog, ButtonRight keeps the user online and ButtonLeft logs out.
		Assert.Equal("Are you sure you want to log out?", Text(dialog, "LabelBody"));
		Click(dialog, "ButtonRight");
		Assert.Equal(LoginState.Online, Hub.Instance.LoginManager.LoginState);
		Click(options, "LogoutButton");
		Click(ScreenManager.Instance.FindPopup("ConfirmationDialogUI"), "ButtonLeft");
		Assert.Equal(LoginState.Offline, Hub.Instance.LoginManager.LoginState);
		// Once signed out, the upgrade button becomes a disabled Log In and Help hides. Options
		// stays open for between 0.8 and 1.1 s before closing itself.
		Assert.Equal("Log In", Text(options, "UpgradeButton"));
		Assert.False(Find(options, "Help").activeSelf);
		Assert.False(Find(options, "UpgradeButton").GetComponent<Collider>().enabled);

		Host.Wait(0.8f);
		Assert.Equal("HomeUI,OptionsUI", Stack());
		Host.Wait(0.3f);
		Assert.Equal("HomeUI", Stack());

		options = Open("OptionsUI");
		// From the signed-out state, Upgrade logs back in, and Options again closes after a
		// second.
		Click(options, "UpgradeButton");
		Assert.Equal(LoginState.Online, Hub.Instance.LoginManager.LoginState);
		Host.Wait(1f);
		Assert.Equal("HomeUI", Stack());
		Assert.Equal("guest@example.com", Text(Open("OptionsUI"), "PrivetorId"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Sets the name field and submits it, after which the field holds the sanitised name.
	/// </summary>
	static void Type(GameObject root, string text)
	{
		UIInput input = Find(root, "Input_Name").GetComponent<UIInput>();
		input.text = text;
		input.Submit();
		Host.Step();
	}

	[Fact]
	public void PrivateGameSanitisesTheNameAndJoinsAFourPlayerGame()
	{
		StartGame();
		GameObject ui = Open("PrivateGameUI");
		GameObject play = Find(Find(ui, "ButtonPlay"), "Background");
		Assert.False(play.GetComponent<Collider>().enabled);
		// Before a name is entered, the play button's collider is off and it is tinted grey 0.5.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), play.GetComponent<UISlicedSprite>().color);

		// "My Game!" comes back lowercase with the space and punctuation dropped, and play turns
		// green and clickable.
		Type(ui, "My Game!");
		Assert.Equal("mygame", Find(ui, "Input_Name").GetComponent<UIInput>().text);
		Assert.True(play.GetComponent<Collider>().enabled);
		Assert.Equal(new Color(0.2f, 0.9f, 0.3f, 1f), play.GetComponent<UISlicedSprite>().color);

		Click(ui, "Background");
		GameObject blocking = ScreenManager.Instance.FindPopup("BlockingUI");
		// A Blocking popup titled Searching covers the wait, and the game exists only after half a
		// second.
		Assert.Equal("Searching", Text(blocking, "LabelTitle"));
		Assert.Null(Hub.Instance.GameManager.Game);
		Host.Wait(0.5f);
		Game game = Hub.Instance.GameManager.Game;
		Assert.Equal("mygame", game.Name);
		// The private game is a four-player MP game, and the HUD flags are exactly chat and
		// boosts.
		Assert.Equal(4, game.Params.MaxPlayers);
		Assert.Equal((int)GameAttributes.ModeType.MP, game.Params.Attributes["Mode"]);
		Assert.Equal(GameHUD.Settings.Visibility.kChat | GameHUD.Settings.Visibility.kBoosts, GameHUD._settings._eVisFlags);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PrivateGameNamesUnderThreeCharactersAreRefused()
	{
		StartGame();
		GameObject ui = Open("PrivateGameUI");
		GameObject play = Find(Find(ui, "ButtonPlay"), "Background");
		// "?! " sanitises to nothing, so play stays disabled and clicking leaves the stack
		// unchanged.
		Type(ui, "?! ");
		Assert.False(play.GetComponent<Collider>().enabled);
		Click(ui, "Background");
		Assert.Equal("PrivateGameUI", Stack());

		// "-7" keeps only the digit. One character enables play, but pressing it raises a
		// one-button dialog about the three-character minimum, and no game is made.
		Type(ui, "-7");
		Assert.Equal("7", Find(ui, "Input_Name").GetComponent<UIInput>().text);
		Assert.True(play.GetComponent<Collider>().enabled);
		Click(ui, "Background");
		GameObject dialog = ScreenManager.Instance.FindPopup("ConfirmationDialogUI");
		Assert.Equal("The game name must be at least 3 characters long.", Text(dialog, "LabelBody"));
		Assert.False(Find(dialog, "ButtonRight").activeSelf);
		Click(dialog, "ButtonLeft");
		Host.Wait(1f);
		Assert.Equal("PrivateGameUI", Stack());
		Assert.Null(Hub.Instance.GameManager.Game);
	}

	static string ActiveState(GameObject ui)
	{
		// Joins the names of the energy states that are active; the tests expect a single name.
		return string.Join(",", new[] { "OnFreeRefill", "OnEnergyDefault", "OnIncreasedEnergy" }.Where(n => Find(ui, n).activeSelf));
	}

	[Fact]
	public void GetMoreEnergyFirstRefillIsFree()
	{
		StartGame();
		// A saved profile with zero energy is put on the server, and the profile is registered
		// with the save manager before the popup opens.
		GameServer.Instance.Saves["guest/profile"] = new Hashtable { { "energy", 0L } };
		Hub.Instance.SaveLoadManager.Register(Profile.Instance);
		GameObject ui = Open("GetMoreEnergyUI");
		Assert.Equal("OnFreeRefill", ActiveState(ui));
		Assert.Equal("Free", Text(Find(ui, "OnFreeRefill"), "Label"));
		Assert.Equal("0", Text(ui, "LabelTickets"));
		Assert.True(Find(ui, "MultiplayerButton").activeSelf);
		Assert.True(Find(ui, "Display").GetComponentInChildren<SmoothMoves.BoneAnimation>().IsPlaying("bot_idle_mick-E"));
		// The display plays the robot's idle animation with a recipe of parts 101, 201 and 301.
		Assert.Equal(new[] { 101, 201, 301 }, Find(ui, "Display").GetComponent<CacDisplay>().Recipe.parts);

		// Buying covers the popup with BlockingUI until the purchase resolves; after five steps
		// only EnergyFullUI remains.
		UICamera.Click(Find(Find(ui, "OnFreeRefill"), "BuyEnergyButton"));
		Assert.Equal("GetMoreEnergyUI,BlockingUI", Stack());
		Host.Step(5);
		Assert.Equal("EnergyFullUI", Stack());
		// A free refill raises energy to 5 with the gem balance still at 100, and the flag is set
		// locally and saved as refilledEnergy.
		Assert.Equal(5, Profile.Instance.Energy);
		Assert.Equal(100, GameServer.Instance.HardBalance);
		Assert.True(Profile.Instance.HasRefilledEnergyBefore);
		Assert.Equal(true, GameServer.Instance.Saves["guest/profile"]["refilledEnergy"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GetMoreEnergyRaisesTheLimitThenChargesRefills()
	{
		StartGame();
		// With the free refill used, the default state offers a limit raise for 50 and a refill
		// for 10.
		Profile.Instance.HasRefilledEnergyBefore = true;
		GameObject ui = Open("GetMoreEnergyUI");
		GameObject state = Find(ui, "OnEnergyDefault");
		Assert.Equal("OnEnergyDefault", ActiveState(ui));
		Assert.Equal("50", Text(Find(state, "IncreaseLimitButton"), "Label"));
		Assert.Equal("10", Text(Find(state, "BuyEnergyButton"), "Label"));
		Assert.Equal("Increase your energy limit to 10", Text(ui, "LabelEnergyLimit"));

		Click(state, "IncreaseLimitButton");
		Host.Step(3);
		Assert.Equal("EnergyLimitIncreaseUI", Stack());
		// 100 gems less 50 for the raise leaves 50, and the raise fills energy to the new maximum
		// of 10. The later refill takes 10 more, leaving 40.
		Assert.Equal(50, GameServer.Instance.HardBalance);
		Assert.Equal(10, Profile.Instance.EnergyMax);
		Assert.Equal(10, Profile.Instance.Energy);

		ScreenManager.Instance.ClosePopup();
		ui = Open("GetMoreEnergyUI");
		// After the limit is raised, reopening shows the increased-energy state.
		Assert.Equal("OnIncreasedEnergy", ActiveState(ui));
		Click(Find(ui, "OnIncreasedEnergy"), "BuyEnergyButton");
		Host.Step(3);
		Assert.Equal("EnergyFullUI", Stack());
		Assert.Equal(40, GameServer.Instance.HardBalance);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GetMoreEnergyWithAShortWalletOpensCurrencyInsufficient()
	{
		StartGame();
		// The second argument is the hard balance that HardBalance reads; 30 is below the 50 raise
		// cost.
		GameServer.Instance.SetBalance(5000, 30);
		Profile.Instance.HasRefilledEnergyBefore = true;
		GameObject ui = Open("GetMoreEnergyUI");
		Click(Find(ui, "OnEnergyDefault"), "IncreaseLimitButton");
		Assert.Equal("GetMoreEnergyUI,CurrencyInsufficientUI", Stack());
		// The shortfall opens CurrencyInsufficientUI naming the price, and EnergyMax stays at 5.
		Assert.Equal("Not enough gems: this costs 50.", Text(ScreenManager.Instance.FindPopup("CurrencyInsufficientUI"), "LabelDescription"));
		Assert.Equal(5, Profile.Instance.EnergyMax);

		Escape();
		Assert.Equal("GetMoreEnergyUI", Stack());
		GameServer.Instance.SetBalance(5000, 5);
		// At 5 gems, the 10-gem refill fails the same way and nothing is charged.
		Click(Find(ui, "OnEnergyDefault"), "BuyEnergyButton");
		Assert.Equal("Not enough gems: this costs 10.", Text(ScreenManager.Instance.FindPopup("CurrencyInsufficientUI"), "LabelDescription"));
		Assert.Equal(5, GameServer.Instance.HardBalance);
	}

	[Fact]
	public void GetMoreEnergyMultiplayerReturnsToFrontendOrLeavesTheGame()
	{
		StartGame();
		// With no game running, Multiplayer returns to the front end and opens mode select.
		Click(Open("GetMoreEnergyUI"), "MultiplayerButton");
		Assert.Equal("HomeUI,MatchmakingGameModeSelectUI", Stack());

		GameManager.CreateGameParams pars = new GameManager.CreateGameParams { MaxPlayers = 4, Attributes = new Hashtable() };
		// Inside a private game, the same button ends the game and clears it before going to mode
		// select, leaving no queued screens.
		Hub.Instance.GameManager.CreateOrJoinPrivateGame("arena", pars);
		Game game = Hub.Instance.GameManager.Game;
		Click(Open("GetMoreEnergyUI"), "MultiplayerButton");
		Assert.True(game.Ended);
		Assert.Null(Hub.Instance.GameManager.Game);
		Assert.Equal("HomeUI,MatchmakingGameModeSelectUI", Stack());
		Assert.Empty(Setup.Instance.nextScreenStack);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PromoOkAnswersOkAfterTheOutroAndShowsTheRobotFace()
	{
		StartGame();
		GameObject go = ScreenManager.Instance.OpenPopup("PromoPopupUI", true, true, false, true);
		PromoPopupUI.ButtonIds? answer = null;
		// Init takes a title key, a description, an image type and a callback that receives the
		// pressed button. The key ID_UI_COMMON_OK is shown as OK.
		go.GetComponent<PromoPopupUI>().Init("ID_UI_COMMON_OK", "New robot!", PromoPopupUI.ImageType.Robot, id => answer = id);
		Host.Step(3);
		Assert.Equal("OK", Text(go, "LabelPopupTitle"));
		Assert.Equal("New robot!", Text(go, "LabelDescription"));
		Assert.False(Find(go, "WeaponTexture").activeSelf);
		UITexture head = Find(go, "Texture").GetComponent<UITexture>();
		UITexture face = Find(go, "Texture2").GetComponent<UITexture>();
		// The Robot image shows head and face textures cut by fixed uv rectangles, with the face
		// placed at a fixed local offset.
		Assert.Equal(new Rect(0f, 0.5f, 0.5f, 0.5f), head.uvRect);
		Assert.Equal("Unlit/Transparent Colored", head.material.shader.name);
		Assert.Equal(new Rect(0f, 0f, 0.25f, 0.25f), face.uvRect);
		Assert.Equal(new Vector3(-6f, 4f, -1f), face.transform.localPosition);

		Click(go, "ButtonOK");
		// The callback waits for the outro: it reports nothing right after the click and Ok half a
		// second later, with the popup gone.
		Assert.Null(answer);
		Host.Wait(0.5f);
		Assert.Equal(PromoPopupUI.ButtonIds.Ok, answer);
		Assert.Equal("", Stack());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PromoBackAnswersBack()
	{
		StartGame();
		GameObject go = ScreenManager.Instance.OpenPopup("PromoPopupUI", true, true, false, true);
		PromoPopupUI.ButtonIds? answer = null;
		go.GetComponent<PromoPopupUI>().Init("Sale", "Minigun", PromoPopupUI.ImageType.Weapon, id => answer = id);
		Host.Step(3);
		// A Weapon image shows only the weapon texture, and Escape answers Back once the outro
		// ends.
		Assert.True(Find(go, "WeaponTexture").activeSelf);
		Assert.False(Find(go, "PartsTexture").activeSelf);
		Escape();
		Assert.Null(answer);
		Host.Wait(0.5f);
		Assert.Equal(PromoPopupUI.ButtonIds.Back, answer);
		Assert.Equal("", Stack());
	}

	[Fact]
	public void UnlocksDefaultsUnlockAllAndVersion()
	{
		StartGame();
		UnlocksManager unlocks = UnlocksManager.Instance;
		int version = unlocks.Version;
		// Unlock returns a value the first time and null for a repeat.
		Assert.NotNull(unlocks.Unlock("arena"));
		Assert.Null(unlocks.Unlock("arena"));
		// Defaults count for AreAllUnlocked and AreAnyUnlocked, but GetUnlocks and the saved
		// values list only explicit unlocks. With no names, AreAnyUnlocked is false.
		unlocks.UnlockDefault("starter");
		Assert.True(unlocks.AreAllUnlocked("arena", "starter"));
		Assert.False(unlocks.AreAllUnlocked("arena", "desert"));
		Assert.True(unlocks.AreAnyUnlocked("desert", "starter"));
		Assert.False(unlocks.AreAnyUnlocked());
		Assert.Equal(new ArrayList { "arena" }, unlocks.GetUnlocks());
		Assert.Equal(new ArrayList { "arena" }, (ArrayList)GameServer.Instance.Saves["guest/unlocks"]["values"]);
		// The unlock and the default together raise Version by one, and UnlockAll raises it once
		// more.
		Assert.Equal(version + 1, unlocks.Version);

		UnlocksManager.UnlockAll();
		Assert.True(unlocks.IsUnlocked("desert"));
		Assert.Equal(version + 2, unlocks.Version);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnlocksSaveOnlyAfterTheFirstLoadAndAnOfflineLoadClears()
	{
		new GameObject("Setup").AddComponent<Setup>();
		// Before the first load, the unlock returns null, logs an error and saves nothing. The
		// name is still kept, since the first save after loading lists early before arena.
		Assert.Null(UnlocksManager.Instance.Unlock("early"));
		Assert.Contains("Can't save until we have loaded!", Host.Errors);
		Assert.False(GameServer.Instance.Saves.ContainsKey("guest/unlocks"));

		Host.Step(3);
		Assert.True(Setup.Instance._gameStarted);
		UnlocksManager.Instance.Unlock("arena");
		Assert.Equal(new ArrayList { "early", "arena" }, (ArrayList)GameServer.Instance.Saves["guest/unlocks"]["values"]);

		// Logging out empties the list. An unlock made while offline is placed ahead of the saved
		// ones on the next login, and it is all that remains after logging out again.
		Hub.Instance.LoginManager.Logout();
		Assert.Empty(UnlocksManager.Instance.GetUnlocks());
		UnlocksManager.Instance.Unlock("desert");
		Hub.Instance.LoginManager.Login(false);
		Host.Step(2);
		Assert.Equal(new ArrayList { "desert", "early", "arena" }, UnlocksManager.Instance.GetUnlocks());
		Hub.Instance.LoginManager.Logout();
		Assert.Equal(new ArrayList { "desert" }, UnlocksManager.Instance.GetUnlocks());
	}
}
