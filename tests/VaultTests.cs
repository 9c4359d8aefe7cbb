/*
 * Drives the vault popup and GachaManager against GameServer.Instance. Tests start the game and
 * edit the server's tables, saves and balances. They then open GachaUI, click tiles and the spin
 * button through UICamera, and advance time with Host.Step and Host.Wait. Afterwards they check
 * currency, inventory, the popup stack and labels. The default data is expected to hold four
 * tables with IDs 0 to 3, and 5000 soft currency at the start.
 */
using System.Collections;
using System.Collections.Generic;
using EB.Sparx;
using UnityEngine;

public class VaultTests : HostTest
{
	/// <summary>
	/// Clears the log before instantiating the screens sequence, so Hits counts only this test's
	/// entries. Unlike SequenceTests.Load, it does not parent the prefab to the level.
	/// </summary>
	internal static void Listen()
	{
		Probe.Log.Clear();
		Object.Instantiate(Resources.Load("Sequences/screens"));
	}

	/// <summary>
	/// Counts entries that equal tag exactly.
	/// </summary>
	internal static int Hits(string tag)
	{
		return Probe.Log.FindAll(t => t == tag).Count;
	}

	/// <summary>
	/// Reads tableID with -1 as the default, so a table without that field matches only id -1.
	/// Returns null when nothing matches. The result is the list's own Hashtable, so edits change
	/// the server's entry.
	/// </summary>
	static Hashtable ServerTable(int id)
	{
		foreach (Hashtable t in GameServer.Instance.Tables)
		{
			if (EB.Dot.Integer("tableID", t, -1) == id) return t;
		}
		return null;
	}

	/// <summary>
	/// Waits one second after opening so the popup is ready before tests click it.
	/// </summary>
	static GameObject OpenVault()
	{
		GameObject ui = ScreenManager.Instance.OpenPopup("GachaUI", true, true, false, true);
		Host.Wait(1f);
		return ui;
	}

	/// <summary>
	/// TrimEnd drops the trailing slash for an empty path, so "GachaTableHolder/GachaTableItem 2/"
	/// becomes the tile itself. A path that isn't found returns null through At.
	/// </summary>
	static GameObject Tile(GameObject ui, int i, string path)
	{
		return At(ui, ("GachaTableHolder/GachaTableItem " + i + "/" + path).TrimEnd('/'));
	}

	static string Text(GameObject go)
	{
		return go.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Selects a tile's pay button, presses spin, and waits three seconds for the result or the
	/// store popup.
	/// </summary>
	static void Spin(GameObject ui, int tile, string layoutButton)
	{
		UICamera.Click(Tile(ui, tile, layoutButton));
		UICamera.Click(At(ui, "ButtonSpin"));
		Host.Wait(3f);
	}

	/// <summary>
	/// Name of the popup on top of the stack, or null when none is open.
	/// </summary>
	static string TopPopup()
	{
		var stack = ScreenManager.Instance.GetPopupStack();
		return stack.Count > 0 ? stack.Peek().name : null;
	}

	/// <summary>
	/// Checks table order, costs, the tint and the attract list. Switching to French and calling
	/// Initialize makes IsReady false until two steps reload the data. The finally block restores
	/// English even if an assertion throws.
	/// </summary>
	[Fact]
	public void J1_DataIsLoadedSortedAndLocalised()
	{
		StartGame();
		GachaManager gm = GachaManager.Instance;
		Assert.True(gm.IsReady());
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(i, (int)gm.GetTableByIndex(i).tableID);
		}
		Assert.Null(gm.GetTableByIndex(4));
		GachaManager.GachaTable soft = gm.GetTable(1);
		Assert.Equal("Rivet Vault", soft.name);
		Assert.Equal(500, (int)soft.softCost);
		Assert.Equal(-1, (int)soft.hardCost);
		Assert.Equal(new Color(120 / 255f, 200 / 255f, 1f), gm.GetTable(0).tint);
		Assert.Equal(new List<string> { "attract_rivets", "attract_robots", "attract_weapons" }, gm.GetAttractItems());

		EB.Localizer.Current = EB.Language.French;
		try
		{
			gm.Initialize();
			Assert.False(gm.IsReady());
			Host.Step(2);
			Assert.Equal("Coffre à rivets", gm.GetTable(1).name);
		}
		finally
		{
			EB.Localizer.Current = EB.Language.English;
		}
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Table 7 is inserted first and table 5 appended, yet indexes 4 and 5 hold IDs 5 and 7, so
	/// tables sort by ID. Missing numbers default to -1, minLevel to 0, a missing name to "" and a
	/// missing tint to white. A tint with only r keeps g and b at 1, giving (0, 1, 1).
	/// </summary>
	[Fact]
	public void TablesMissingFieldsTakeDefaultsAndSortAmongOthers()
	{
		StartGame();
		GameServer.Instance.Tables.Insert(0, new Hashtable { { "tableID", 7L } });
		GameServer.Instance.Tables.Add(new Hashtable { { "tableID", 5L }, { "tint", new Hashtable { { "r", 0L } } } });
		GachaManager.Instance.Initialize();
		Host.Step(2);
		GachaManager.GachaTable t = GachaManager.Instance.GetTableByIndex(5);
		Assert.Equal(7, (int)t.tableID);
		Assert.Equal(5, (int)GachaManager.Instance.GetTableByIndex(4).tableID);
		Assert.Equal(new Color(0f, 1f, 1f), GachaManager.Instance.GetTable(5).tint);
		Assert.Equal(new[] { -1, -1, -1, -1, -1, 0 }, new[] { (int)t.softCost, (int)t.hardCost, (int)t.softXp, (int)t.freeXp, (int)t.multiplier, (int)t.minLevel });
		Assert.Equal("", t.name);
		Assert.Equal(Color.white, t.tint);
	}

	/// <summary>
	/// Before the vault tutorial is done, the pick returns the rocket despite its weight of 0. It
	/// adds three rockets to inventory and twelve named decoys. After the tutorial is marked done,
	/// the rivets reward raises SoftCurrency by 250, and the server balance must match.
	/// </summary>
	[Fact]
	public void J2_PickUsesTutorialEndpointFirstAndNamesRewardAndDecoys()
	{
		StartGame();
		Hashtable rocket = new Hashtable { { "type", "weapon_rocket" }, { "quantity", 3L }, { "weight", 0L } };
		Hashtable rivets = new Hashtable { { "type", "sc" }, { "quantity", 250L } };
		ServerTable(2)["rewards"] = new ArrayList
		{
			rocket, rivets,
			new Hashtable { { "type", "boost_health" } }, new Hashtable { { "type", "steambot_head_1" } },
			new Hashtable { { "type", "steambot_torso_1" } }, new Hashtable { { "type", "samuroid_legs_1" } },
		};
		// The indexer throws on a missing key, so any decoy whose type is not in this table, such
		// as the rocket, fails the test.
		var names = new Dictionary<string, string> { { "sc", "Rivets x250" }, { "boost_health", "Health Boost" }, { "steambot_head_1", "Steambot Head" }, { "steambot_torso_1", "Steambot Torso" }, { "samuroid_legs_1", "Samuroid Legs" } };
		GachaManager.GachaResult result = null;
		List<GachaManager.GachaResult> decoys = null;
		GachaManager.Instance.DoGachaPick(2, 12, 0, 0, 0, 15, (r, d) => { result = r; decoys = d; });
		Host.Step(3);
		Assert.Equal("Rocket Launcher x3", result.rewardNameWithQuantity);
		Assert.Equal(GachaManager.GachaResult.RewardCategory.Weapon, result.rewardCategory);
		Assert.Equal("weapon_ui/rocket.png", result.rewardTexturePath);
		Assert.Equal(3, Hub.Instance.InventoryManager.GetCount("weapon_rocket"));
		Assert.Equal(12, decoys.Count);
		foreach (GachaManager.GachaResult d in decoys)
		{
			Assert.Equal(names[d.rewardType], d.rewardNameWithQuantity);
		}
		Assert.Contains(decoys, d => d.rewardCategory == GachaManager.GachaResult.RewardCategory.Cac && d.rewardTexturePath == "cac_ui_parts/steambot_head_1.png");

		Profile.Instance.MarkTutorialDone("vault");
		ServerTable(2)["rewards"] = new ArrayList { rocket, rivets };
		int soft = Profile.Instance.SoftCurrency;
		GachaManager.Instance.DoGachaPick(2, 1, 0, 0, 0, 15, (r, d) => result = r);
		Host.Step(3);
		Assert.Equal(GachaManager.GachaResult.RewardCategory.SoftCurrency, result.rewardCategory);
		Assert.Equal(soft + 250, Profile.Instance.SoftCurrency);
		Assert.Equal(Profile.Instance.SoftCurrency, GameServer.Instance.SoftBalance);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// GetRewardInfo returns null for an unknown type and logs an error naming it. A pick of that
	/// type still returns its type and count, with a null name, and a single decoy of the same
	/// type.
	/// </summary>
	[Fact]
	public void UnknownRewardTypeHasNoInfoAndLogsAnError()
	{
		StartGame();
		Assert.Null(GachaManager.Instance.GetRewardInfo("mystery_box"));
		Assert.Contains(Host.Errors, e => e.Contains("mystery_box"));
		Assert.Equal(GachaManager.GachaResult.RewardCategory.Cac, GachaManager.Instance.GetRewardInfo("samuroid_torso_1").category);

		ServerTable(2)["rewards"] = new ArrayList { new Hashtable { { "type", "mystery_box" }, { "quantity", 2L } } };
		GachaManager.GachaResult result = null;
		List<GachaManager.GachaResult> decoys = null;
		GachaManager.Instance.DoGachaPick(2, 1, 0, 0, 0, 0, (r, d) => { result = r; decoys = d; });
		Host.Step(3);
		Assert.Equal("mystery_box", result.rewardType);
		Assert.Equal(2, result.rewardCount);
		Assert.Null(result.rewardName);
		Assert.Equal("mystery_box", Assert.Single(decoys).rewardType);
	}

	/// <summary>
	/// 100 soft is below table 1's cost of 500, so the soft spin fails with an error and the vault
	/// stays on top. In the second part, the hard balance drops from 10 to 0 one step after spin.
	/// The store must then open with no BlockingUI left.
	/// </summary>
	[Fact]
	public void AFailedPickOrDebitClosesTheBlockingScreenAndFreesTheStore()
	{
		StartGame();
		GameObject ui = OpenVault();
		StatusBarUI bar = ScreenManager.Instance.GetPersistentScreen("StatusBar").GetComponent<StatusBarUI>();
		GameServer.Instance.SetBalance(100, 0);
		Spin(ui, 1, "SingleButtonLayout/ButtonSoft");
		Assert.Equal("GachaUI", TopPopup());
		Assert.True(bar.checkSoftCurrency);
		Assert.False(bar.blockCurrencyStoreForUi);
		Assert.Contains(Host.Errors, e => e.Contains("not enough soft currency"));

		GameServer.Instance.SetBalance(100, 10);
		UICamera.Click(Tile(ui, 2, "DualButtonLayout/ButtonHard"));
		UICamera.Click(At(ui, "ButtonSpin"));
		Host.Step();
		GameServer.Instance.SetBalance(100, 0);
		Host.Wait(1f);
		Assert.Equal("StoreCurrencyUI", TopPopup());
		Assert.Null(ScreenManager.Instance.FindPopup("BlockingUI"));
	}

	/// <summary>
	/// Table 0 starts with one free spin. Using it after the tutorial restarts the timer at almost
	/// the full interval; the ranges allow one second to pass. The save stores lastGrantTime. A
	/// save from 100 s ago, read by Register, leaves about interval minus 100.
	/// </summary>
	[Fact]
	public void J3_FreeSpinsAndVaultTimerWithSaveAndLoad()
	{
		StartGame();
		int interval = Tuning.Instance.Vault_TimerIntervalSeconds;
		Assert.Equal(1, GachaManager.GetFreeSpins(0));
		GachaManager.AddFreeSpin(2);
		Assert.Equal(1, GachaManager.GetFreeSpins(2));

		Profile.Instance.MarkTutorialDone("vault");
		Assert.True(VaultTimer.Instance.FreeBundleAvailable);
		Assert.True(GachaManager.UseFreeSpin(0));
		Assert.InRange(VaultTimer.Instance.GrantTimeLeft, interval - 1, interval);
		Assert.Equal(0, GachaManager.GetFreeSpins(0));
		Assert.False(GachaManager.UseFreeSpin(0));
		Assert.InRange(EB.Dot.Integer("lastGrantTime", GameServer.Instance.Saves["guest/vaultTimer"], 0), EB.Time.Now - 1, EB.Time.Now);
		Assert.True(GachaManager.UseFreeSpin(2));
		Assert.Equal(0, GachaManager.GetFreeSpins(2));

		VaultTimer.Instance.ForceVaultTimerReady();
		Assert.Equal(1, GachaManager.GetFreeSpins(0));
		Hub.Instance.SaveLoadManager.Register(VaultTimer.Instance);
		Assert.False(VaultTimer.Instance.FreeBundleAvailable);
		GameServer.Instance.Saves["guest/vaultTimer"] = new Hashtable { { "lastGrantTime", (long)(EB.Time.Now - 100) } };
		Hub.Instance.SaveLoadManager.Register(VaultTimer.Instance);
		Assert.InRange(VaultTimer.Instance.GrantTimeLeft, interval - 101, interval - 99);
	}

	/// <summary>
	/// Tile 0 offers a free spin with count 1 and multiplier x2. Tile 1 is soft only, costs 500 and
	/// has a green "Most" tab. Tile 2 uses the dual layout with a hard cost of 10. Tile 3 is locked
	/// until level 10 and has no tab. Spin stays disabled until a tile is selected.
	/// </summary>
	[Fact]
	public void J4_ScreenOpensWithFourTilesAndUnlocks()
	{
		StartGame();
		Listen();
		GameObject ui = OpenVault();
		Assert.Equal(4, At(ui, "GachaTableHolder").transform.childCount);
		Assert.Equal(366f, Tile(ui, 3, "").transform.localPosition.y);
		Assert.True(Tile(ui, 0, "SingleButtonLayout/ButtonFree").activeInHierarchy);
		Assert.False(Tile(ui, 0, "SingleButtonLayout/ButtonHard").activeSelf);
		Assert.Equal("1", Text(Tile(ui, 0, "Shared/Count")));
		Assert.Equal("x2", Text(Tile(ui, 0, "SingleButtonLayout/ItemMultiplier")));
		Assert.NotNull(Tile(ui, 0, "SingleButtonLayout/TokenContainer/token_bronze(Clone)"));
		Assert.Equal("500", Text(Tile(ui, 1, "SingleButtonLayout/ButtonSoft/Label")));
		Assert.False(Tile(ui, 1, "SingleButtonLayout/ButtonHard").activeSelf);
		Assert.False(Tile(ui, 1, "Shared/Count").activeSelf);
		Assert.Equal("Most", Text(Tile(ui, 1, "Shared/Tab/Line1")));
		Assert.Equal(Color.green, Tile(ui, 1, "Shared/Tab/BG").GetComponent<UIWidget>().color);
		Assert.True(Tile(ui, 2, "DualButtonLayout").activeSelf);
		Assert.Equal("10", Text(Tile(ui, 2, "DualButtonLayout/ButtonHard/Label")));
		Assert.Equal("Gold Vault", Text(Tile(ui, 2, "DualButtonLayout/ItemName")));
		Assert.Equal(new Color(1f, 215 / 255f, 0f), Tile(ui, 2, "Shared/Frame").GetComponent<UIWidget>().color);
		Assert.True(Tile(ui, 3, "LockedLayout").activeSelf);
		Assert.Equal("Unlocks at level 10", Text(Tile(ui, 3, "LockedLayout/ItemUnlocksAt")));
		Assert.False(Tile(ui, 3, "Shared/Tab").activeSelf);
		Assert.Equal(1, Hits("opened"));
		Assert.True(At(ui, "BackButton").GetComponent<Collider>().enabled);
		Assert.False(At(ui, "ButtonSpin").GetComponent<Collider>().enabled);
		Assert.False(ScreenManager.Instance.GetPersistentScreen("BackgroundUI").transform.Find("Cliff").gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// After table 3 is removed, tile 3 shows InactiveLayout rather than LockedLayout. Setting
	/// table 2's level to 1 unlocks it, and its free spin switches it from the dual to the single
	/// layout.
	/// </summary>
	[Fact]
	public void TileLayoutsOfMissingLevelEqualAndFreeTables()
	{
		StartGame();
		GameServer.Instance.Tables.Remove(ServerTable(3));
		ServerTable(2)["lvl"] = 1L;
		GachaManager.AddFreeSpin(2);
		GachaManager.Instance.Initialize();
		GameObject ui = OpenVault();
		Assert.True(Tile(ui, 3, "InactiveLayout").activeSelf);
		Assert.False(Tile(ui, 3, "LockedLayout").activeSelf);
		Assert.False(Tile(ui, 2, "LockedLayout").activeSelf);
		Assert.True(Tile(ui, 2, "SingleButtonLayout").activeSelf);
		Assert.False(Tile(ui, 2, "DualButtonLayout").activeSelf);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Selecting tile 2 marks it SelectedSoft, opens the spinner and enables spin. Selecting tile 1
	/// unselects tile 2. Each tile colour is checked after half a second.
	/// </summary>
	[Fact]
	public void J5_SelectingATableHighlightsItAloneAndOpensTheSpinner()
	{
		StartGame();
		GameObject ui = OpenVault();
		GachaTableItem dual = Tile(ui, 2, "").GetComponent<GachaTableItem>();
		UICamera.Click(Tile(ui, 2, "DualButtonLayout/ButtonSoft"));
		Assert.Equal(GachaTableItem.Selection.SelectedSoft, dual.Selected);
		Assert.True(At(ui, "Spinner/Window").activeSelf);
		Assert.True(At(ui, "ButtonSpin").GetComponent<Collider>().enabled);
		Host.Wait(0.5f);
		Assert.Equal(dual.highlightedTileBgColor, Tile(ui, 2, "Shared/TiledSprite").GetComponent<UIWidget>().color);

		UICamera.Click(Tile(ui, 1, "SingleButtonLayout/ButtonSoft"));
		Assert.Equal(GachaTableItem.Selection.Unselected, dual.Selected);
		Assert.Equal(GachaTableItem.Selection.SelectedSoft, Tile(ui, 1, "").GetComponent<GachaTableItem>().Selected);
		Host.Wait(0.5f);
		Assert.Equal(new Color(0.3f, 0.3f, 0.35f), Tile(ui, 2, "Shared/TiledSprite").GetComponent<UIWidget>().color);
	}

	[Fact]
	public void J6_SpinPaysWithFreeSoftAndHardAndShowsTheResult()
	{
		StartGame();
		Listen();
		GameObject ui = OpenVault();
		StatusBarUI bar = ScreenManager.Instance.GetPersistentScreen("StatusBar").GetComponent<StatusBarUI>();

		Transform token = Tile(ui, 0, "SingleButtonLayout/TokenContainer").transform;
		float least = 1f;
		UICamera.Click(Tile(ui, 0, "SingleButtonLayout/ButtonFree"));
		UICamera.Click(At(ui, "ButtonSpin"));
		for (int i = 0; i < 90; i++)
		{
			Host.Step();
			// Tracks the smallest token scale seen over 90 frames, to show it shrank to 0 before
			// returning to one.
			least = System.Math.Min(least, token.localScale.x);
		}
		Assert.Equal(0f, least);
		Assert.Equal(Vector3.one, token.localScale);
		Assert.Equal("Steambot Head", Text(At(ui, "Spinner/Window/RewardName")));
		Assert.Equal("steambot_head_1", At(ui, "Spinner/Window/RewardTexture").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal(1, Hub.Instance.InventoryManager.GetCount("steambot_head_1"));
		// The free spin used the bundle, so tile 0 now shows its hard button instead.
		Assert.False(VaultTimer.Instance.FreeBundleAvailable);
		Assert.True(Tile(ui, 0, "SingleButtonLayout/ButtonHard").activeSelf);
		Assert.Equal(1, Hits("loot"));
		Assert.Contains(Object.FindObjectsOfType(typeof(UILabel)), l => ((UILabel)l).text == "+20 XP");
		Assert.True(bar.checkSoftCurrency);
		Assert.False(bar.blockCurrencyStoreForUi);

		// A soft spin costs 500 and pays 250: 5000 - 500 + 250 = 4750, on both the profile and the
		// server.
		Spin(ui, 1, "SingleButtonLayout/ButtonSoft");
		Assert.Equal("Rivets x250", Text(At(ui, "Spinner/Window/RewardName")));
		Assert.Equal(4750, Profile.Instance.SoftCurrency);
		Assert.Equal(4750, GameServer.Instance.SoftBalance);

		GameServer.Instance.SetBalance(GameServer.Instance.SoftBalance, 10);
		// Exactly 10 hard currency pays tile 2's cost and leaves 0. The third spin brings the loot
		// hits to 3.
		Spin(ui, 2, "DualButtonLayout/ButtonHard");
		Assert.Equal(0, Profile.Instance.HardCurrency);
		Assert.Equal(1, Hub.Instance.InventoryManager.GetCount("donbot_head_1"));
		Assert.Equal(3, Hits("loot"));
		Assert.Equal("GachaUI", TopPopup());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J7_NotEnoughCurrencyOpensTheStoreOnThatCurrency()
	{
		StartGame();
		GameObject ui = OpenVault();
		// Leaves exactly 100 soft, below tile 1's cost of 500.
		Profile.Instance.RemoveSoftCurrency(Profile.Instance.SoftCurrency - 100);
		Spin(ui, 1, "SingleButtonLayout/ButtonSoft");
		GameObject store = ScreenManager.Instance.FindPopup("StoreCurrencyUI");
		Assert.Equal("StoreCurrencyUI", TopPopup());
		Assert.True(store.transform.Find("SoftCurrencyPage").gameObject.activeSelf);
		Assert.False(store.transform.Find("HardCurrencyPage").gameObject.activeSelf);
		Assert.Equal(100, Profile.Instance.SoftCurrency);
		Assert.False(ScreenManager.Instance.GetPersistentScreen("StatusBar").GetComponent<StatusBarUI>().blockCurrencyStoreForUi);

		// Press and release Escape on separate steps to close the store and return to the vault.
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
		Assert.Equal("GachaUI", TopPopup());
		// A hard balance of 5 is below tile 2's cost of 10, so the store opens on its hard page
		// and the balance stays at 5.
		GameServer.Instance.SetBalance(GameServer.Instance.SoftBalance, 5);
		Spin(ui, 2, "DualButtonLayout/ButtonHard");
		store = ScreenManager.Instance.FindPopup("StoreCurrencyUI");
		Assert.True(store.transform.Find("HardCurrencyPage").gameObject.activeSelf);
		Assert.False(store.transform.Find("SoftCurrencyPage").gameObject.activeSelf);
		Assert.Equal(5, Profile.Instance.HardCurrency);
	}

	/// <summary>
	/// After table 1's name changes on the server, the spin shows the restocking BlockingUI and
	/// clears the tiles. It returns after Gacha_Restock_WaitTime with the new name and soft still
	/// at 5000. Only the next spin charges.
	/// </summary>
	[Fact]
	public void J8_ChangedTimestampRestocksAfterTheMinimumWait()
	{
		StartGame();
		GameObject ui = OpenVault();
		ServerTable(1)["name"] = new Hashtable { { "en", "Fresh Vault" } };
		Host.Step(300f);
		UICamera.Click(Tile(ui, 1, "SingleButtonLayout/ButtonSoft"));
		UICamera.Click(At(ui, "ButtonSpin"));
		Host.Wait(1f);
		Assert.Equal("BlockingUI", TopPopup());
		Assert.Equal("Restocking the vault...", ScreenManager.Instance.FindPopup("BlockingUI").transform.Find("LabelTitle").GetComponent<UILabel>().text);
		Assert.Equal(0, At(ui, "GachaTableHolder").transform.childCount);
		Host.Wait(Tuning.Instance.Gacha_Restock_WaitTime);
		Assert.Equal("GachaUI", TopPopup());
		Assert.Equal("Fresh Vault", Text(Tile(ui, 1, "SingleButtonLayout/ItemName")));
		Assert.Equal(5000, Profile.Instance.SoftCurrency);

		Spin(ui, 1, "SingleButtonLayout/ButtonSoft");
		Assert.Equal(4750, Profile.Instance.SoftCurrency);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// After logout, a changed server timestamp still lets the spin charge normally, and no
	/// BlockingUI appears.
	/// </summary>
	[Fact]
	public void StaleTimestampStillBuysBeforeTheMpTutorial()
	{
		StartGame();
		Hub.Instance.LoginManager.Logout();
		GameObject ui = OpenVault();
		GameServer.Instance.Timestamp = "2";
		Spin(ui, 1, "SingleButtonLayout/ButtonSoft");
		Assert.Equal(4750, Profile.Instance.SoftCurrency);
		Assert.Null(ScreenManager.Instance.FindPopup("BlockingUI"));
	}

	/// <summary>
	/// The first Back click leaves the vault open with the tutorial not done. The second marks the
	/// tutorial done and closes the popup.
	/// </summary>
	[Fact]
	public void J9_BackRunsTheOutroMarksTheTutorialAndCloses()
	{
		StartGame();
		GameObject ui = ScreenManager.Instance.OpenPopup("GachaUI", true, true, false, true);
		UICamera.Click(At(ui, "BackButton"));
		Host.Wait(1f);
		Assert.Equal("GachaUI", TopPopup());
		Assert.False(Profile.Instance.IsTutorialDone("vault"));
		UICamera.Click(At(ui, "BackButton"));
		Host.Wait(1f);
		Assert.True(Profile.Instance.IsTutorialDone("vault"));
		Assert.Null(ScreenManager.Instance.FindPopup("GachaUI"));
		// A destroyed Unity object compares as false, so this checks that the popup object was
		// destroyed.
		Assert.False(ui);
		Assert.False(ScreenManager.Instance.PopupOpen);
		Assert.Empty(Host.Errors);
	}
}
