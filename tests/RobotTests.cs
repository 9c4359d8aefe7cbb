/*
 * Exercises the robot parts screen end to end: owned and store grids, category tabs, the item
 * card, attribute comparison, buying, equipping, upgrading, paging and the tutorials tied to them.
 * Helpers start the game, grant inventory items, open MyRobotUI and step fifteen times so its
 * grids and display are built, then reach children by slash-separated paths under the popup.
 * Values are read from labels, sprite colours, transforms, panel clip ranges, inventory, the
 * profile and saved server data. Tests start from the default cholotron robot, whose equipped head
 * is part 101.
 */
using System.Linq;
using EB.Sparx;
using UnityEngine;

public class RobotTests : HostTest
{
	/// <summary>
	/// These are path prefixes under MyRobotUI; Card is the item card for the selected part.
	/// </summary>
	const string Panel = "MainPanelTransition/";
	const string Grid = Panel + "RobotPartsPanel/Grid";
	const string Card = Panel + "CacItem/";

	/// <summary>
	/// Items are granted after StartGame and before the popup opens, so they are already owned when
	/// the screen is built.
	/// </summary>
	static GameObject Open(params string[] grant)
	{
		StartGame();
		foreach (string item in grant)
		{
			Hub.Instance.InventoryManager.AddItem(item, 1);
		}
		GameObject ui = ScreenManager.Instance.OpenPopup("MyRobotUI", false, false, false, true);
		Host.Step(15);
		return ui;
	}

	static void Click(GameObject root, string path)
	{
		UICamera.Click(At(root, path));
		Host.Step(15);
	}

	static string Text(GameObject root, string path)
	{
		return At(root, path).GetComponent<UILabel>().text;
	}

	static string[] Names(GameObject go)
	{
		return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).name).ToArray();
	}

	/// <summary>
	/// Counts objects named as an instantiated copy of a prefab, which is how the tests see how
	/// many tutorial sequences were spawned.
	/// </summary>
	static int Spawned(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name + "(Clone)");
	}

	static string Attr(int i, string label)
	{
		return Panel + "AttributesPanel/Attribute" + i + "/" + label;
	}

	static GameObject Display()
	{
		// The first child of the only CacDisplay holds one child per shown part, so
		// Names(Display()) lists the previewed parts as head, torso, legs.
		return Object.FindObjectsOfType(typeof(CacDisplay)).Cast<CacDisplay>().Single().transform.GetChild(0).gameObject;
	}

	static float[] Clip(GameObject root, string path)
	{
		Vector4 c = At(root, path).GetComponent<UIPanel>().clipRange;
		// Rounding to three places keeps float noise out of the exact array comparisons.
		return new[] { c.x, c.y, c.z, c.w }.Select(f => (float)System.Math.Round(f, 3)).ToArray();
	}

	[Fact]
	public void J10_OpensWithTabsOwnedGridEquippedAttributesTintsAndIntro()
	{
		GameObject ui = Open();

		// The starting robot owns only its equipped parts, so the head grid has a single item.
		Assert.Equal(3, EB.Util.FindAllComponents<TabButtonScript>(ui).Length);
		Assert.Equal(new[] { "cholotron_head_1" }, Names(At(ui, Grid)));
		Assert.True(At(ui, Grid + "/cholotron_head_1/Equipped").activeSelf);
		// Attributes read as name and value pairs in the order health, damage, armor, speed; a
		// fifth row exists but stays hidden.
		Assert.Equal(new[] { "Health", "+140", "Damage", "+20", "Armor", "+40", "Speed", "+30" },
			Enumerable.Range(0, 4).SelectMany(i => new[] { Text(ui, Attr(i, "LabelAttributeName")), Text(ui, Attr(i, "LabelAttributeValue")) }));
		Assert.False(At(ui, Panel + "AttributesPanel/Attribute4").activeSelf);
		// No comparison arrow shows until a store part is selected.
		Assert.False(At(ui, Attr(0, "SpriteArrowTintable")).activeSelf);
		Assert.Equal("attrib_health", At(ui, Attr(0, "SpriteAttributes")).GetComponent<UISprite>().spriteName);
		// Owned mode tints the panel and tabs with the owned colour, while the toggle wears the
		// store colour and reads Store.
		Assert.Equal(Tuning.Instance.ColorTint_Owned, At(ui, Panel + "BackgroundTinted").GetComponent<UISprite>().color);
		Assert.Equal(Tuning.Instance.ColorTint_Owned, At(ui, Panel + "CheckboxContainer/CheckboxCategoryTab1/Unselected/Background").GetComponent<UISprite>().color);
		Assert.Equal(Tuning.Instance.ColorTint_Store, At(ui, "ToggleOwnedButton/Background").GetComponent<UISprite>().color);
		Assert.Equal("Store", Text(ui, "ToggleOwnedButton/Label"));
		Assert.Equal(new[] { "cholotron_head_1", "cholotron_torso_1", "cholotron_legs_1" }, Names(Display()));
		Assert.Equal(Vector3.zero, Display().transform.localPosition);
		Assert.False(At(ui, Card + "BuyButton").activeSelf);
		Assert.False(At(ui, Panel + "RobotPartsPanel/ArrowButtonRight").activeSelf);
		// Opening spawns the intro parts tutorial but not the main robot tutorial.
		Assert.Equal(1, Spawned("sequence_tutorial_parts_myrobotintro"));
		Assert.Equal(0, Spawned("sequence_tutorial_myrobot"));
		// The background cliff is hidden while this screen is open and is checked visible again
		// after Back in J20.
		Assert.False(ScreenManager.Instance.GetPersistentScreen("BackgroundUI").transform.Find("Cliff").gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J11_CategoryTabShowsThatCategory()
	{
		GameObject ui = Open();
		Click(ui, Panel + "CheckboxContainer/CheckboxCategoryTab1/Button");

		// Tab1 selects torsos and tab2 selects legs, and the factory's cacCategory follows the
		// tab.
		Assert.Equal(new[] { "cholotron_torso_1" }, Names(At(ui, Grid)));
		Assert.True(At(ui, Panel + "CheckboxContainer/CheckboxCategoryTab1/Selected").activeSelf);
		Assert.False(At(ui, Panel + "CheckboxContainer/CheckboxCategoryTab0/Selected").activeSelf);
		Assert.Equal(CharacterDB.Category.kTorso, EB.Util.FindComponent<CacItemFactory>(ui).cacCategory);
		Click(ui, Panel + "CheckboxContainer/CheckboxCategoryTab2/Button");
		Assert.Equal(new[] { "cholotron_legs_1" }, Names(At(ui, Grid)));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J12_ToggleShowsStorePartsWithStoreTint()
	{
		GameObject ui = Open();
		Click(ui, "ToggleOwnedButton");

		Assert.False(ui.GetComponent<MyRobotUI>().showOwned);
		// Store mode lists these unowned heads in this order, and seven items are enough for the
		// right page arrow to show.
		Assert.Equal(new[] { "lancebot_head_1", "steambot_head_1", "donbot_head_1", "bettybot_head_1", "cholotron_head_2", "lancebot_head_2", "samuroid_head_1" }, Names(At(ui, Grid)));
		Assert.True(At(ui, Grid + "/samuroid_head_1/Locked").activeSelf);
		Assert.Equal("Owned", Text(ui, "ToggleOwnedButton/Label"));
		Assert.Equal(Tuning.Instance.ColorTint_Store, At(ui, Panel + "BackgroundTinted").GetComponent<UISprite>().color);
		Assert.True(At(ui, Panel + "RobotPartsPanel/ArrowButtonRight").activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J13_SelectingAStorePartPreviewsItAndComparesAttributes()
	{
		GameObject ui = Open();
		Click(ui, "ToggleOwnedButton");
		Click(ui, Grid + "/lancebot_head_1");

		Assert.True(At(ui, Grid + "/lancebot_head_1/Highlight").activeSelf);
		Assert.Equal("Lancebot Head", Text(ui, Card + "Name"));
		Assert.Equal("800", Text(ui, Card + "Cost"));
		Assert.True(At(ui, Card + "BuyButton").activeSelf);
		Assert.False(At(ui, Card + "EquipButton").activeSelf);
		// Selecting a part previews it on the display, while the player's recipe keeps 101.
		Assert.Equal(new[] { "lancebot_head_1", "cholotron_torso_1", "cholotron_legs_1" }, Names(Display()));
		Assert.Equal(101, CharacterManager.Instance.LocalPlayer.recipe.parts[0]);
		// The current and changed values per attribute are 140→130, 20→25, 40→35 and 30→30. Each
		// arrow takes the decrease, increase or no-change tint and is rotated 180, 0 or 270
		// degrees to match.
		Assert.Equal(new[] { "+140", "+130", "+20", "+25", "+40", "+35", "+30", "+30" },
			Enumerable.Range(0, 4).SelectMany(i => new[] { Text(ui, Attr(i, "LabelAttributeValue")), Text(ui, Attr(i, "LabelChangedAttributeValue")) }));
		MyRobotUI screen = ui.GetComponent<MyRobotUI>();
		Assert.Equal(new[] { screen.statTintDecrease, screen.statTintIncrease, screen.statTintDecrease, screen.statTintNoChange },
			Enumerable.Range(0, 4).Select(i => At(ui, Attr(i, "SpriteArrowTintable")).GetComponent<UISprite>().color));
		Assert.Equal(new[] { 180f, 0f, 180f, 270f }, Enumerable.Range(0, 4).Select(i => (float)System.Math.Round(At(ui, Attr(i, "SpriteArrowOutline")).transform.localEulerAngles.z)));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LockedStorePartIsShownButNotPreviewedOrBuyable()
	{
		GameObject ui = Open();
		Click(ui, "ToggleOwnedButton");
		Click(ui, Grid + "/samuroid_head_1");

		Assert.Equal("Samuroid Head", Text(ui, Card + "Name"));
		// A locked part shows its name but keeps the equipped head on the display, disables the
		// buy collider and shows no comparison.
		Assert.Equal("cholotron_head_1", Names(Display())[0]);
		Assert.False(At(ui, Card + "BuyButton").GetComponent<BoxCollider>().enabled);
		Assert.Equal("", Text(ui, Attr(0, "LabelChangedAttributeValue")));
	}

	[Fact]
	public void J14_EquippingAnOwnedPartUpdatesRecipeSaveAndAttributes()
	{
		GameObject ui = Open("lancebot_head_1");
		Click(ui, Grid + "/lancebot_head_1");
		Click(ui, Card + "EquipButton");

		// Equipping writes part 102 to the recipe and to the saved character parts, where it reads
		// back as a long.
		Assert.Equal(102, CharacterManager.Instance.LocalPlayer.recipe.parts[0]);
		Assert.Equal(102L, GameServer.Instance.Saves["guest/character"]["parts"] is System.Collections.ArrayList a ? a[0] : null);
		Assert.True(At(ui, Grid + "/lancebot_head_1/Equipped").activeSelf);
		Assert.False(At(ui, Grid + "/cholotron_head_1/Equipped").activeSelf);
		Assert.False(At(ui, Card + "EquipButton").activeSelf);
		Assert.Equal("+130", Text(ui, Attr(0, "LabelAttributeValue")));
		Assert.Equal("", Text(ui, Attr(0, "LabelChangedAttributeValue")));
		Assert.Equal("lancebot_head_1", Names(Display())[0]);

		// Logout reverts the recipe to the default 101, and logging back in loads 102 again.
		Hub.Instance.LoginManager.Logout();
		Assert.Equal(101, CharacterManager.Instance.LocalPlayer.recipe.parts[0]);
		Hub.Instance.LoginManager.Login(false);
		Host.Step(2);
		Assert.Equal(102, CharacterManager.Instance.LocalPlayer.recipe.parts[0]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J15_BuyingAPartThroughThePartScreen()
	{
		StartGame();
		GameObject ui = ScreenManager.Instance.OpenPopup("MyRobotUI", false, false, false, true);
		// Here the factory's items-ready message is sent by hand before stepping.
		EB.Util.FindComponent<CacItemFactory>(ui).SendMessageUpwards("OnCacItemsReady", CharacterDB.Category.kHead);
		Host.Step(15);
		Click(ui, "ToggleOwnedButton");
		Click(ui, Grid + "/lancebot_head_1");
		Click(ui, Card + "BuyButton");
		GameObject buy = ScreenManager.Instance.FindPopup("MyRobotPartUI");
		Assert.Equal("Lancebot Head", Text(buy, "Part/Name"));

		// Buying closes the part popup, adds one to inventory and takes the 800 price from both
		// the local and the server soft balance, leaving 4200 in each. The part then leaves the
		// store grid and the card is cleared.
		Click(buy, "Part/BuyButton");
		Assert.Null(ScreenManager.Instance.FindPopup("MyRobotPartUI"));
		Assert.Equal(1, Hub.Instance.InventoryManager.GetCount("lancebot_head_1"));
		Assert.Equal(4200, Profile.Instance.SoftCurrency);
		Assert.Equal(4200, GameServer.Instance.SoftBalance);
		Assert.True(Profile.Instance.IsTutorialDone("part_bought"));
		Assert.DoesNotContain("lancebot_head_1", Names(At(ui, Grid)));
		Assert.Equal("", Text(ui, Card + "Name"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingWithoutEnoughRivetsOpensTheCurrencyScreen()
	{
		GameObject ui = Open();
		// Soft currency is cut to 500, below the 800 price, so the buy opens the currency popup
		// and changes nothing.
		Profile.Instance.RemoveSoftCurrency(Profile.Instance.SoftCurrency - 500);
		Click(ui, "ToggleOwnedButton");
		Click(ui, Grid + "/lancebot_head_1");
		Click(ui, Card + "BuyButton");
		Click(ScreenManager.Instance.FindPopup("MyRobotPartUI"), "Part/BuyButton");

		Assert.NotNull(ScreenManager.Instance.FindPopup("CurrencyInsufficientUI"));
		Assert.Equal(0, Hub.Instance.InventoryManager.GetCount("lancebot_head_1"));
		Assert.Equal(500, Profile.Instance.SoftCurrency);
		Assert.False(Profile.Instance.IsTutorialDone("part_bought"));

		MenusTests.Escape();
		Click(ScreenManager.Instance.FindPopup("MyRobotPartUI"), "CancelButton");
		Click(ui, "ToggleOwnedButton");
		Click(ui, Grid + "/cholotron_head_1");
		Click(ui, Card + "UpgradeButton");
		// Back on the owned head, taking 450 more leaves 50 for an upgrade costing 100. Escaping
		// the message returns to the same UpgradeUI with tier and progress unchanged.
		Profile.Instance.RemoveSoftCurrency(450);
		GameObject up = ScreenManager.Instance.FindPopup("UpgradeUI");
		Click(up, "UpgradeButton");
		Assert.Equal("Not enough rivets: this costs 100.", Text(ScreenManager.Instance.FindPopup("CurrencyInsufficientUI"), "LabelDescription"));

		MenusTests.Escape();
		Assert.Null(ScreenManager.Instance.FindPopup("CurrencyInsufficientUI"));
		Assert.Same(up, ScreenManager.Instance.FindPopup("UpgradeUI"));
		Assert.Equal("Tier 0", Text(up, "Wheel"));
		Assert.Equal(0, Profile.Instance.GetPartUpgradeProgress(101));
		Assert.Equal(50, Profile.Instance.SoftCurrency);
	}

	[Fact]
	public void J16_UpgradeButtonOnTheCardOpensTheUpgradePopupWhichAnswersItsTutorial()
	{
		GameObject ui = Open();
		Click(ui, Grid + "/cholotron_head_1");
		Click(ui, Card + "UpgradeButton");

		GameObject up = ScreenManager.Instance.FindPopup("UpgradeUI");
		Assert.Equal("Cholotron Head", Text(up, "Name"));
		Assert.Equal("Tier 0", Text(up, "Wheel"));
		// Opened from the card, UpgradeUI records the robot screen as its parentScreen.
		Assert.Same(ui, up.GetComponent<UpgradeUI>().parentScreen);

		// Processing the screen tutorial action shows the arrow on the upgrade button, and
		// processing it again with run false hides it.
		var tutorial = new SequenceAction_RunScreenTutorial { screenName = "UpgradeUI" };
		tutorial.Process();
		Assert.True(At(up, "UpgradeButton/TutorialArrow/Arrow").activeSelf);
		tutorial.run = false;
		tutorial.Process();
		Assert.False(At(up, "UpgradeButton/TutorialArrow/Arrow").activeSelf);

		// Three upgrades, each given time to finish, fill the part to 3/3 and remove the card's
		// upgrade button.
		for (int i = 0; i < 3; i++)
		{
			Click(up, "UpgradeButton");
			Host.Wait(3);
		}
		Assert.Equal("3/3", Text(ui, Card + "Progress"));
		Assert.False(At(ui, Card + "UpgradeButton").activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J17_UpgradeScreenListsEquippedPartsUpgradesAndGoesBack()
	{
		GameObject ui = Open();
		// VaultTests.Listen is called first so that Hits("closed") can be counted after Back.
		VaultTests.Listen();
		float y = At(ui, Panel + "RobotPartsPanel").transform.localPosition.y;
		Click(ui, "UpgradeScreenButton");
		GameObject screen = ScreenManager.Instance.FindPopup("MyRobotUpgradeUI");
		Assert.Equal(new[] { "Cholotron Head", "Cholotron Torso", "Cholotron Legs" }, Enumerable.Range(0, 3).Select(i => Text(screen, "CacItem" + i + "/Name")));
		Assert.False(At(ui, "ToggleOwnedButton").activeSelf);
		// While the upgrade screen is open, the parts panel sits 1000 higher and the toggle is
		// hidden; Back restores both.
		Assert.Equal(y + 1000, At(ui, Panel + "RobotPartsPanel").transform.localPosition.y);

		Click(screen, "CacItem1/UpgradeButton");
		GameObject up = ScreenManager.Instance.FindPopup("UpgradeUI");
		Assert.Same(screen, up.GetComponent<UpgradeUI>().parentScreen);
		Click(up, "UpgradeButton");
		Host.Wait(3);
		Assert.Equal("1/3", Text(screen, "CacItem1/Progress"));
		Click(up, "CloseButton");
		Click(screen, "BackButton");

		Assert.Null(ScreenManager.Instance.FindPopup("MyRobotUpgradeUI"));
		Assert.Equal(1, VaultTests.Hits("closed"));
		Assert.True(At(ui, "ToggleOwnedButton").activeSelf);
		Assert.Equal(y, At(ui, Panel + "RobotPartsPanel").transform.localPosition.y);
		// The torso upgrade made on the upgrade screen shows in health, which rises from 140 to
		// 146.
		Assert.Equal("+146", Text(ui, Attr(0, "LabelAttributeValue")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J18_MyStatsOpensWithItsParentAndComesBack()
	{
		GameObject ui = Open();
		// The stats button is activated by hand before it is clicked.
		At(ui, "MyStatsButton").SetActive(true);
		Click(ui, "MyStatsButton");
		GameObject stats = ScreenManager.Instance.FindPopup("MyRobotStatsUI");
		// The stats popup repeats the current attribute values and hides the category tabs until
		// its Back closes it.
		Assert.Equal("+140", Text(stats, "Attribute0/LabelAttributeValue"));
		Assert.Equal("+30", Text(stats, "Attribute3/LabelAttributeValue"));
		Assert.False(At(ui, Panel + "CheckboxContainer").activeSelf);

		Click(stats, "BackButton");
		Assert.Null(ScreenManager.Instance.FindPopup("MyRobotStatsUI"));
		Assert.True(At(ui, Panel + "CheckboxContainer").activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J19_PageArrowsScrollAndReleasingTheScrollBarRecentres()
	{
		GameObject ui = Open();
		Click(ui, "ToggleOwnedButton");
		GameObject grid = At(ui, Grid);
		UIPanel panel = grid.GetComponent<UIPanel>();
		float x = grid.transform.localPosition.x;

		// A page is 110 units wide. The right arrow moves the grid 110 left, sets clip x to 220
		// and the scroll bar to its end. A second right click stays on that last page, and the
		// left arrow returns to the start.
		Click(ui, Panel + "RobotPartsPanel/ArrowButtonRight");
		Assert.Equal(x - 110, grid.transform.localPosition.x);
		Assert.Equal(220, panel.clipRange.x);
		Assert.Equal(1f, EB.Util.FindComponent<UIScrollBar>(ui).scrollValue);
		Click(ui, Panel + "RobotPartsPanel/ArrowButtonRight");
		Assert.Equal(x - 110, grid.transform.localPosition.x);
		Click(ui, Panel + "RobotPartsPanel/ArrowButtonLeft");
		Assert.Equal(x, grid.transform.localPosition.x);

		GameObject item = At(ui, Grid + "/donbot_head_1");
		// Dragging an item 80 left moves the grid with it. Holding the scroll bar keeps that
		// offset, and releasing it snaps to the page at x − 110, which is nearer to −80 than the
		// start is.
		UICamera.Press(item, true);
		UICamera.Drag(item, new Vector2(-80, 0));
		Host.Step();
		Assert.Equal(x - 80, grid.transform.localPosition.x);
		GameObject bar = At(ui, Panel + "RobotPartsPanel/Scroll Bar/Background");
		UICamera.Press(bar, true);
		Host.Step(3);
		Assert.Equal(x - 80, grid.transform.localPosition.x);
		UICamera.Press(bar, false);
		Host.Step(2);
		Assert.Equal(x - 110, grid.transform.localPosition.x);
		Assert.Equal(220, panel.clipRange.x);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J20_BackClosesCleansUpAndSaves()
	{
		GameObject ui = Open();
		UITexture texture = At(ui, Grid + "/cholotron_head_1/Texture").GetComponent<UITexture>();
		// Item textures are loaded while the screen is open and released on close, after which
		// CacGridItem no longer finds part 101.
		Assert.NotNull(texture.mainTexture);
		Click(ui, "BackButton");
		Host.Wait(1);

		Assert.Null(ScreenManager.Instance.FindPopup("MyRobotUI"));
		// Closing restores the background cliff and the status bar's HoF and saves the profile.
		Assert.True(ScreenManager.Instance.GetPersistentScreen("BackgroundUI").transform.Find("Cliff").gameObject.activeSelf);
		Assert.True(ScreenManager.Instance.GetPersistentScreen("StatusBar").transform.Find("HoF").gameObject.activeSelf);
		Assert.Null(texture.mainTexture);
		Assert.Null(CacGridItem.GetItem(101));
		Assert.True(GameServer.Instance.Saves.ContainsKey("guest/profile"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J21_TutorialMessagesSelectBuyToggleAndUpgrade()
	{
		GameObject ui = Open();
		// The loaded myrobot sequence drives the screen: once the upgrade screen is visited and
		// closed, it selects the lancebot head and opens its part popup.
		Object.Instantiate(Resources.Load("Sequences/myrobot"));
		Click(ui, "UpgradeScreenButton");
		Click(ScreenManager.Instance.FindPopup("MyRobotUpgradeUI"), "BackButton");
		Assert.Equal("Lancebot Head", Text(ui, Card + "Name"));
		Assert.Equal("lancebot_head_1", Names(Display())[0]);
		Assert.Equal("Lancebot Head", Text(ScreenManager.Instance.FindPopup("MyRobotPartUI"), "Part/Name"));

		// Buying from that popup moves on to the upgrade screen with the toggle hidden and the
		// bought part gone from the store grid.
		Click(ScreenManager.Instance.FindPopup("MyRobotPartUI"), "Part/BuyButton");
		Assert.Equal(1, Hub.Instance.InventoryManager.GetCount("lancebot_head_1"));
		Assert.Equal("steambot_head_1", Names(At(ui, Grid))[0]);
		Assert.DoesNotContain("lancebot_head_1", Names(At(ui, Grid)));
		Assert.NotNull(ScreenManager.Instance.FindPopup("MyRobotUpgradeUI"));
		Assert.False(At(ui, "ToggleOwnedButton").activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DueTutorialsStartOnlyWhenTheirConditionsHold()
	{
		StartGame();
		// With part_bought done and the owned head used up, opening spawns the robot tutorial
		// once. Toggling to the store then spawns the parts tutorial without marking it done.
		Profile.Instance.MarkTutorialDone("part_bought");
		Hub.Instance.InventoryManager.UseItem("cholotron_head_1", 1);
		GameObject ui = ScreenManager.Instance.OpenPopup("MyRobotUI", false, false, false, true);
		Host.Step(15);
		Assert.Equal(1, Spawned("sequence_tutorial_myrobot"));
		Click(ui, "ToggleOwnedButton");
		Assert.Equal(1, Spawned("sequence_tutorial_myrobot"));
		Assert.Equal(1, Spawned("sequence_tutorial_parts"));
		Assert.False(Profile.Instance.IsTutorialDone("sequence_tutorial_parts"));

		// Once samuroid_head_1 is owned, toggling away and back marks the parts tutorial done.
		Hub.Instance.InventoryManager.AddItem("samuroid_head_1", 1);
		Click(ui, "ToggleOwnedButton");
		Click(ui, "ToggleOwnedButton");
		Assert.True(Profile.Instance.IsTutorialDone("sequence_tutorial_parts"));
	}

	[Fact]
	public void J39_UpgradeSpinsTheWheelAndFillsTheClippedStars()
	{
		GameObject ui = Open();
		Click(ui, Grid + "/cholotron_head_1");
		Click(ui, Card + "UpgradeButton");
		GameObject up = ScreenManager.Instance.FindPopup("UpgradeUI");
		string bar = "UpgradeProgressBar/";

		// Three stars stand for three tiers. At tier 0, progressOnEntry is zero wide, while the
		// next fill and its border are 34 and 38 wide. Each has x at half its width, so its left
		// edge stays at 0.
		Assert.Equal(3, EB.Util.GetObjects(At(up, bar + "emptyBar"), "star(Clone)").Count(s => s.activeSelf));
		Assert.Equal(3, EB.Util.GetObjects(At(up, bar + "progressOnEntry/artContainer"), "(Clone)").Length);
		Assert.Equal(new float[] { 0, -10, 0, 36 }, Clip(up, bar + "progressOnEntry"));
		Assert.Equal(new float[] { 17, -10, 34, 36 }, Clip(up, bar + "nextUpgradeFill"));
		Assert.Equal(new float[] { 19, -10, 38, 36 }, Clip(up, bar + "nextUpgradeBorder"));

		UICamera.Click(At(up, "UpgradeButton"));
		// During the spin the rings show and the wheel is displaced; afterwards the rings hide and
		// the wheel is back at zero.
		Host.Step(3);
		Assert.True(At(up, "Rings").activeSelf);
		Assert.NotEqual(Vector3.zero, At(up, "Wheel").transform.localPosition);
		Host.Wait(3);

		Assert.False(At(up, "Rings").activeSelf);
		Assert.Equal(Vector3.zero, At(up, "Wheel").transform.localPosition);
		Assert.Equal("Tier 1", Text(up, "Wheel"));
		Assert.Equal(Tuning.Instance.UpgradeUI_UpgradeColor, At(up, "Wheel").GetComponent<UILabel>().color);
		// Tier 1 widens the updated fill to 36, costs 100 rivets leaving 4900, and raises health
		// to 144 through the part's upgrade progress.
		Assert.Equal(new float[] { 18, -10, 36, 36 }, Clip(up, bar + "updatedProgress"));
		Assert.Equal(1, Profile.Instance.GetPartUpgradeProgress(101));
		Assert.Equal(1, CharacterManager.Instance.LocalPlayer.recipe.UpgradeProgress[0]);
		Assert.Equal(4900, Profile.Instance.SoftCurrency);
		Assert.Equal("+144", Text(ui, Attr(0, "LabelAttributeValue")));
		Assert.Empty(Host.Errors);

		// A bare bar with a child named progressOnEntry, clipped 40 wide, checks ShowUpgrade on
		// its own: at 0.5 the clip width becomes 20, and the callback fires within a second.
		GameObject entry = new GameObject("progressOnEntry");
		entry.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 40, 20);
		entry.AddComponent<ClippedProgressBar>();
		entry.transform.parent = new GameObject("Bar").transform;
		bool shown = false;
		entry.transform.parent.gameObject.AddComponent<UpgradeProgressBar>().ShowUpgrade(0.5f, () => shown = true);
		Host.Wait(1);
		Assert.True(shown);
		Assert.Equal(20f, entry.GetComponent<UIPanel>().clipRange.z);
	}

	[Fact]
	public void FullyUpgradedPartOffersNoUpgrade()
	{
		// Three granted head upgrade items count as three upgrades: progress reads 3/3, there is
		// no upgrade button, and health is 140 + 12 = 152.
		GameObject ui = Open("cholotron_head_1_upgrade", "cholotron_head_1_upgrade", "cholotron_head_1_upgrade");
		Click(ui, Grid + "/cholotron_head_1");

		Assert.Equal("3/3", Text(ui, Card + "Progress"));
		Assert.False(At(ui, Card + "UpgradeButton").activeSelf);
		Assert.Equal("+152", Text(ui, Attr(0, "LabelAttributeValue")));
	}
}
