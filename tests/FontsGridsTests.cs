/*
 * Drives the running game through Host to check font choice by language, text measuring, wrapping
 * and printing, the emote and robot-parts grids, and the inventory example with its callback
 * button. Host.Step and Host.Wait advance frames and time, and UICamera calls stand in for
 * touches. Most cases end by asserting that Host.Errors stayed empty. The nested Heard component
 * records the messages it receives, and the emote and callback cases compare those records.
 */
using System.Collections.Generic;
using EB;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FontsGridsTests : HostTest
{
	/// <summary>
	/// Records each message argument in order. The methods are private but still receive messages,
	/// because the reflection lookup in Messages includes non-public methods.
	/// </summary>
	public class Heard : MonoBehaviour
	{
		public List<object> got = new List<object>();
		void OnItemSelected(GameObject item) { got.Add(item); }
		void OnEmoteItemsReady(EmoteItemFactory factory) { got.Add(factory); }
		void Ping(GameObject sender) { got.Add(sender); }
	}

	/// <summary>
	/// Joins the direct children's names, each followed by a semicolon, so children a and b give
	/// "a;b;" and no children give an empty string.
	/// </summary>
	static string Names(Transform t)
	{
		string s = "";
		for (int i = 0; i < t.childCount; i++) s += t.GetChild(i).name + ";";
		return s;
	}

	[Fact]
	public void VaultCostLabelsMeasureAndWrapInTheFontOfTheHostsLanguage()
	{
		// Set before StartGame, so the popup opens with Russian text and the Russian font.
		Application.systemLanguage = SystemLanguage.Russian;
		StartGame();
		// Gives the table with ID 2 a nine-digit soft cost, long enough for the wrapping checks
		// below.
		foreach (System.Collections.Hashtable t in EB.Sparx.GameServer.Instance.Tables)
			if (Dot.Integer("tableID", t, -1) == 2) t["softCost"] = 123456789L;
		GachaManager.Instance.Initialize();
		GameObject ui = ScreenManager.Instance.OpenPopup("GachaUI", true, true, false, true);
		Host.Wait(1f);
		Transform tile = ui.transform.Find("GachaTableHolder/GachaTableItem 2/DualButtonLayout");
		UILabel cost = tile.Find("ButtonSoft/Label").GetComponent<UILabel>();
		Assert.Equal("Золотое хранилище", tile.Find("ItemName").GetComponent<UILabel>().text);
		Assert.True(cost.font.References(Resources.Load<UnityFont>("Fonts/Russian")));
		// The soft-cost label's scale is expected as 24*80/108, about 17.78, while the hard-cost
		// label keeps 24.
		Assert.Equal(24f * 80 / 108, cost.transform.localScale.x, 4);
		Assert.Equal(24f, tile.Find("ButtonHard/Label").localScale.x);
		Assert.Equal("123456789", cost.processedText);
		// A line width of 40 fits four digits per line, so 123456789 becomes 1234, 5678 and 9.
		// Limiting the label to two lines then drops the 9.
		cost.lineWidth = 40;
		Assert.Equal("1234\n5678\n9", cost.processedText);
		cost.maxLineCount = 2;
		Assert.Equal("1234\n5678", cost.processedText);

		// Changing the language at runtime swaps the label's font to the English one.
		Localizer.Current = Language.French;
		Assert.True(cost.font.References(Resources.Load<UnityFont>("Fonts/English")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnityFontSkipsColourTagsAndAlignsEachLineWithinTheLineWidth()
	{
		StartGame();
		UnityFont uf = Resources.Load<UnityFont>("Fonts/English");
		// Colour tags add no width when the encoding flag is true, so the size covers only the two
		// lines "ab a" and "ab".
		Assert.Equal(new Vector2(1.5625f, 2.125f), uf.CalculatePrintedSize("[FF0000]ab[-] a\nab", true, SymbolStyle.None));
		BetterList<Color> cols = new BetterList<Color>();
		// With four colour entries per glyph, index 3 ends the red a and index 4 starts b in the
		// white tint restored by [-].
		uf.Print("[FF0000]a[-]b", Color.white, new BetterList<Vector3>(), new BetterList<Vector2>(), cols, true, SymbolStyle.None, Alignment.Left, 0, false);
		Assert.Equal(new Color(1, 0, 0, 1), cols[3]);
		Assert.Equal(Color.white, cols[4]);
		BetterList<Vector3> verts = new BetterList<Vector3>();
		// Right alignment within width 64 shifts the one-glyph first line. verts[7] is the last
		// vertex of the second glyph, which is the first glyph on line two.
		uf.Print("a\naa", Color.white, verts, new BetterList<Vector2>(), new BetterList<Color>(), false, SymbolStyle.None, Alignment.Right, 64, false);
		Assert.Equal(2f, verts[0].x);
		Assert.Equal(new Vector3(1f, -1.0625f, 0), verts[7]);
		verts.Clear();
		uf.Print("a\naaaaa", Color.white, verts, new BetterList<Vector2>(), new BetterList<Color>(), false, SymbolStyle.None, Alignment.Center, 64, false);
		Assert.Equal(0.75f + 0.5f, verts[0].x);
		Assert.Equal(0f, verts[6].x);

		// A UnityFont with no Font measures as zero. Once a Font is set, measuring hooks the
		// font's texture rebuild callback.
		UnityFont unset = new GameObject("Unset").AddComponent<UnityFont>();
		Assert.Equal(Vector2.zero, unset.CalculatePrintedSize("ab", false, SymbolStyle.None));
		unset.font = new Font();
		unset.CalculatePrintedSize("ab", false, SymbolStyle.None);
		Assert.NotNull(unset.font.textureRebuildCallback);
	}

	[Fact]
	public void UnityFontWrapsWordsSplitsLongWordsAndTruncatesTheLastLine()
	{
		StartGame();
		UnityFont uf = Resources.Load<UnityFont>("Fonts/English");
		// Width 2 holds four a glyphs. The double space is dropped at the break, a nine-letter
		// word is cut into 4, 4 and 1, colour tags take no width when encoding is on, and a line
		// limit truncates the last kept line.
		Assert.Equal("aaa\nbbb\naaa", uf.WrapText("aaa  bbb aaa", 2f, 0, false, SymbolStyle.None));
		Assert.Equal("aaaa\naaaa\na", uf.WrapText("aaaaaaaaa", 2f, 0, false, SymbolStyle.None));
		Assert.Equal("[FF0000]aaaa[-]\na", uf.WrapText("[FF0000]aaaa[-]a", 2f, 0, true, SymbolStyle.None));
		Assert.Equal("aaa\nbbb a", uf.WrapText("aaa bbb aaa", 2f, 2, false, SymbolStyle.None));
		Assert.Equal("aaaa", uf.WrapText("aaaaaa", 2f, 1, false, SymbolStyle.None));
		// Explicit newlines count toward the line limit.
		Assert.Equal("a\nb", uf.WrapText("a\nb\na", 2f, 2, false, SymbolStyle.None));
		Assert.Equal("ab", uf.WrapText("ab\nb", 2f, 1, false, SymbolStyle.None));
		// A width too small for any glyph returns the text unchanged.
		Assert.Equal("aaa bbb", uf.WrapText("aaa bbb", 0.01f, 0, false, SymbolStyle.None));
	}

	[Fact]
	public void FontSelectorKeepsThePreviousFontAndAnswersNeutrallyWithoutOne()
	{
		StartGame();
		// The selector has only a Russian option. Until a listed language is current, every call
		// answers neutrally: nothing is printed, the size is zero, text is unchanged, the fit is
		// empty, there is no material, and pixel size and size are both 1.
		EBFontSelector sel = new GameObject("Font").AddComponent<EBFontSelector>();
		sel.Fonts = new[] { new EBFontSelector.FontOption { language = Language.Russian, fontPath = "Fonts/Russian" } };
		BetterList<Vector3> verts = new BetterList<Vector3>();
		sel.Print("ab", Color.white, verts, new BetterList<Vector2>(), new BetterList<Color>(), false, SymbolStyle.None, Alignment.Left, 0, false);
		Assert.Equal(0, verts.size);
		Assert.Equal(Vector2.zero, sel.CalculatePrintedSize("ab", false, SymbolStyle.None));
		Assert.Equal("ab", sel.WrapText("ab", 1f, 0, false, SymbolStyle.None));
		Assert.Equal("", sel.GetEndOfLineThatFits("ab", 1f, false, SymbolStyle.None));
		Assert.Null(sel.material);
		Assert.Equal(1f, sel.pixelSize);
		Assert.Equal(1, sel.size);

		Localizer.Current = Language.Russian;
		Assert.Equal(24, sel.size);
		// German has no option, so the selector keeps the Russian font and size 24.
		Localizer.Current = Language.German;
		Assert.Equal(24, sel.size);
	}

	[Fact]
	public void EmoteGridBuildsItemsFadesTexturesAndReportsClicks()
	{
		StartGame();
		GameObject root = new GameObject("EmoteUI");
		Heard heard = root.AddComponent<Heard>();
		// The grid prefab becomes a child of root, so Heard on root can receive messages sent
		// upwards from it. One step lets it build its items.
		GameObject view = NGUITools.AddChild(root, (GameObject)Resources.Load("EmoteGrid"));
		Host.Step();
		Transform grid = view.transform.Find("Grid");
		EmoteItemFactory factory = view.GetComponent<EmoteItemFactory>();
		// Items are named with their index in brackets, and the factory announces itself once
		// through OnEmoteItemsReady.
		Assert.Equal("[0]EmoteItem Wave;[1]EmoteItem Dance;[2]EmoteItem Laugh;", Names(grid));
		Assert.Equal(new object[] { factory }, heard.got);
		Assert.Equal("Dance", grid.GetChild(1).GetComponent<EmoteUiItem>().emoteName);
		Assert.Null(grid.GetChild(0).GetComponent<UIPanel>());

		UITexture icon = grid.GetChild(0).Find("Icon").GetComponent<UITexture>();
		Assert.NotNull(icon.mainTexture);
		// Items 0 and 2 share one icon texture. The icon starts transparent and reaches full alpha
		// within 0.4 seconds.
		Assert.Same(icon.mainTexture, grid.GetChild(2).Find("Icon").GetComponent<UITexture>().mainTexture);
		Assert.Equal(0f, icon.alpha);
		Host.Wait(0.4f);
		Assert.Equal(1f, icon.alpha);

		heard.got.Clear();
		// A click selects item 1. A press, a 40-unit drag and a release count as a drag, not a
		// click, and scroll the view to x -40.
		UICamera.Click(grid.GetChild(1).gameObject);
		Assert.Equal(new object[] { grid.GetChild(1).gameObject }, heard.got);
		heard.got.Clear();
		UICamera.Press(grid.GetChild(2).gameObject, true);
		UICamera.Drag(grid.GetChild(2).gameObject, new Vector2(-40, 0));
		UICamera.Press(grid.GetChild(2).gameObject, false);
		Assert.Empty(heard.got);
		Assert.Equal(-40f, view.transform.localPosition.x);

		GameObject old = grid.GetChild(0).gameObject;
		EmoteUiItem first = old.GetComponent<EmoteUiItem>();
		// Unloading clears the icon texture and the assigned flag. Loading again gives the same
		// texture object item 1 uses.
		first.Unload();
		Assert.Null(icon.mainTexture);
		Assert.False(first.hasTextureAssigned);
		first.Load();
		Assert.Same(grid.GetChild(1).Find("Icon").GetComponent<UITexture>().mainTexture, icon.mainTexture);

		// The three children are still there right after Reset. After the next step the old item
		// compares equal to null, as destroyed objects do.
		factory.Reset();
		Assert.Equal(3, grid.childCount);
		Host.Step();
		Assert.True(old == null);
		// An index past the three emotes gives an item named "(empty)", transparent and flagged
		// empty.
		GameObject extra = factory.CreateItem(3);
		Assert.Equal("[3]EmoteItem (empty)", extra.name);
		Assert.Equal(0f, extra.transform.Find("Icon").GetComponent<UITexture>().alpha);
		Assert.True(extra.GetComponent<EmoteUiItem>().isEmpty);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PartsGridStartsAtTheEquippedPartAndWraps()
	{
		StartGame();
		// With two more heads owned, the clicks select the lancebot head, equip it and toggle the
		// owned filter twice, waiting 15 steps before each click.
		EB.Sparx.Hub.Instance.InventoryManager.AddItem("lancebot_head_1", 1);
		EB.Sparx.Hub.Instance.InventoryManager.AddItem("steambot_head_1", 1);
		Transform ui = ScreenManager.Instance.OpenPopup("MyRobotUI", false, false, false, true).transform;
		Transform grid = ui.Find("MainPanelTransition/RobotPartsPanel/Grid");
		foreach (string path in new[] { "MainPanelTransition/RobotPartsPanel/Grid/lancebot_head_1", "MainPanelTransition/CacItem/EquipButton", "ToggleOwnedButton", "ToggleOwnedButton" })
		{
			Host.Step(15);
			UICamera.Click(ui.Find(path).gameObject);
		}
		Host.Step(15);
		// The grid is expected to start at the equipped part and continue in this order.
		Assert.Equal("lancebot_head_1;steambot_head_1;cholotron_head_1;", Names(grid));
	}

	[Fact]
	public void InventoryExampleEquipsSwapsSlotsAndShowsTheAttachment()
	{
		StartGame();
		Transform inv = ((GameObject)Object.Instantiate(Resources.Load("InvExample"))).transform;
		// ID 9 has no item to resolve, and Slot0 is mapped to storage slot 2.
		inv.Find("Character").GetComponent<EquipItems>().itemIDs = new[] { 65537, 9, 65538 };
		inv.Find("Bag/Slot0").GetComponent<UIStorageSlot>().slot = 2;
		// Console output is redirected for two steps to capture the warning about ID 9, then
		// restored.
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		Host.Step(2);
		System.Console.SetOut(console);
		Assert.Contains("[warning] Can't resolve the item ID of 9", log.ToString());
		InvEquipment eq = inv.Find("Character").GetComponent<InvEquipment>();
		InvGameItem sword = eq.GetItem(InvBaseItem.Slot.Weapon);
		Assert.Equal("Sword", sword.baseItem.name);
		Assert.Equal("Shield", eq.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.InRange(sword.itemLevel, 1, 50);
		// EquipItems is gone once it has equipped the items, and the sword's model is instantiated
		// under Hand.
		Assert.Null(inv.Find("Character").GetComponent<EquipItems>());
		Transform hand = inv.Find("Character/Hand");
		Assert.Equal("InvSword(Clone)", hand.GetChild(0).name);
		Assert.Equal(sword.name, inv.Find("WeaponSlot/Label").GetComponent<UILabel>().text);
		Assert.Equal("Sword", inv.Find("WeaponSlot/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Shield", inv.Find("ShieldSlot/Icon").GetComponent<UISprite>().spriteName);

		// Clicking the weapon slot and then Slot0 moves the sword into storage slot 2 and removes
		// its model. The reverse clicks move it back.
		UICamera.Click(inv.Find("WeaponSlot").gameObject);
		UICamera.Click(inv.Find("Bag/Slot0").gameObject);
		Host.Step();
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Same(sword, inv.Find("Bag").GetComponent<UIItemStorage>().GetItem(2));
		Assert.Equal(0, hand.childCount);
		Assert.Equal("", inv.Find("WeaponSlot/Label").GetComponent<UILabel>().text);
		Assert.Equal(sword.name, inv.Find("Bag/Slot0/Label").GetComponent<UILabel>().text);
		Assert.Equal("Sword", inv.Find("Bag/Slot0/Icon").GetComponent<UISprite>().spriteName);

		UICamera.Click(inv.Find("Bag/Slot0").gameObject);
		UICamera.Click(inv.Find("WeaponSlot").gameObject);
		Assert.Same(sword, eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Null(inv.Find("Bag").GetComponent<UIItemStorage>().GetItem(2));
		Assert.Equal(1, hand.childCount);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RandomItemButtonEquipsThroughCallbackAndMissingReceiverLogs()
	{
		StartGame();
		Transform inv = ((GameObject)Object.Instantiate(Resources.Load("InvExample"))).transform;
		Host.Step(2);
		InvEquipment eq = inv.Find("Character").GetComponent<InvEquipment>();
		InvGameItem weapon = eq.GetItem(InvBaseItem.Slot.Weapon), shield = eq.GetItem(InvBaseItem.Slot.Shield);
		GameObject held = inv.Find("Character/Hand").GetChild(0).gameObject;
		// Each click of the callback button replaces exactly one of weapon and shield. The loop
		// clicks up to 50 more times until both have changed.
		UICamera.Click(inv.Find("CallbackButton").gameObject);
		Assert.True(eq.GetItem(InvBaseItem.Slot.Weapon) != weapon ^ eq.GetItem(InvBaseItem.Slot.Shield) != shield);
		for (int i = 0; i < 50 && (eq.GetItem(InvBaseItem.Slot.Weapon) == weapon || eq.GetItem(InvBaseItem.Slot.Shield) == shield); i++)
			UICamera.Click(inv.Find("CallbackButton").gameObject);
		// Every equipped item's base item is the database entry at its base item ID.
		foreach (InvGameItem item in new[] { eq.GetItem(InvBaseItem.Slot.Weapon), eq.GetItem(InvBaseItem.Slot.Shield) })
			Assert.Same(inv.GetComponent<InvDatabase>().items[item.baseItemID], item.baseItem);
		Host.Step();
		Assert.Same(held, inv.Find("Character/Hand").GetChild(0).gameObject);
		Assert.Empty(Host.Errors);

		UICallback cb = inv.Find("CallbackButton").GetComponent<UICallback>();
		Heard heard = cb.gameObject.AddComponent<Heard>();
		// With no target, the method is called on the button's own object and gets the button as
		// its argument. An unknown method logs exactly one error.
		cb.Target = null;
		cb.Method = "Ping";
		UICamera.Click(cb.gameObject);
		Assert.Equal(new object[] { cb.gameObject }, heard.got);
		cb.Method = "Missing";
		UICamera.Click(cb.gameObject);
		Assert.Single(Host.Errors);
	}
}
