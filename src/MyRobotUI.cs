/*
 * Runs the robot parts screen: a grid of parts that switches between owned and store modes, a
 * detail panel for the selected part, a live model preview, and attribute rows that compare the
 * equipped part with a previewed one. Awake finds controls and wires buttons, Start sets up the
 * detail panel and model display, and OnCacItemsReady fills the table helper and clears preview
 * state, leaving the table refresh to the next Update. Grid taps go through OnItemSelected to
 * PreviewPart, equip taps through EquipItem, and both end in UpdateAttributes. previewPartHash (-1
 * when idle) and currentlyEquippedItemHash are the state these share. Closing and mode toggles run
 * an out-transition first and do their work in its completion callback.
 */
#pragma warning disable 0168
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MyRobotUI handles the UI for MyRobot
/// </summary>
public class MyRobotUI : MonoBehaviour 
{
	private const int UnselectedTabDepth = 0;
	private const int SelectedTabDepth = 1;
	private const string TabEnabledSprite = "UI_tab_ON";
	private const string TabDisabledSprite = "UI_tab_OFF";
	private const int MaxAttributesShown = 5;
	
	/// <summary>
	/// Colours for the changed-value label and arrow in the compare view; UpdateComparedAttributes
	/// picks one by comparing the compared value with the current value.
	/// </summary>
	public Color statTintNoChange = Color.white;
	public Color statTintIncrease = new Color(0.2f, 1f, 0.2f, 1f);
	public Color statTintDecrease = new Color(1f, 0.2f, 0.2f, 1f);
	
	private Dictionary<string, int> categoryTabNameToIndex = new Dictionary<string, int>();
	private UIImageButton previouslyHighlightedTab = null;
	/// <summary>
	/// Hash of the part shown on the model but not equipped; -1 means no preview, and every path
	/// that ends a preview writes -1 back.
	/// </summary>
	private int previewPartHash = -1;
	private bool isPreviewingPart { get { return !(previewPartHash == -1); } }
	private CacItemFactory cacItemFactory;
	/// <summary>
	/// Hash of the part equipped in the factory's current category, read from the local recipe in
	/// OnCacItemsReady and moved by EquipItem.
	/// </summary>
	private int currentlyEquippedItemHash = 0;
	/// <summary>
	/// True shows owned parts and false shows the store; it picks the metadata cache, the
	/// background tints, the toggle label and which tutorials run.
	/// </summary>
	public bool showOwned = true;
	/// <summary>
	/// Button handlers check this flag; OnBack clears it so that taps during the closing transition
	/// do nothing.
	/// </summary>
	private bool _enableInput = true;
	/// <summary>
	/// Set by PrepareForSubscreen so that Update keeps the arrows hidden while a sub-screen covers
	/// this one.
	/// </summary>
	private bool inSubScreen = false;
	
	private CacDisplay cacDisplay = null;
	/// <summary>
	/// Hash of the part last opened in the upgrade popup, so OnInventoryUpdated can redraw its grid
	/// cell.
	/// </summary>
	private int upgradingPart;
	
	/// <summary>
	/// Grid local position and clip range recorded in Awake; ResetTable writes them back after
	/// scrolling has moved the grid.
	/// </summary>
	private Vector3 initialGridPosition = Vector3.zero;
	private Vector4 initialGridClipping = Vector4.zero;
	
	//Scroll bar
	private UIScrollBar scrollBar = null;
	
	private CacUiItem detailedItem = null;
	/// <summary>
	/// Set when the scroll bar background is pressed; Update clears it and snaps the table once the
	/// mouse button is released.
	/// </summary>
	private bool mScrollbarDragging = false;
	
	/// <summary>
	/// Asks Update to redo the table and arrow visibility on the next frame, instead of doing it
	/// inside an item's event.
	/// </summary>
	private bool refreshTable = false;
	private TableHelperUI tableHelper = null;
	
	GameObject toggleOwnedButton;

	private GameObject arrowLeft;
	private GameObject arrowRight;
	
	private GameObject upgradeScreenButton;

	private List<UISprite> backgroundsToTint;

	/// <summary>
	/// Set once the intro transition has finished; OnSubscreenClose checks it and runs the intro
	/// itself if it has not finished yet.
	/// </summary>
	private bool _transitionedIn = false; // prevent opening more than once
	
	#region EBScreen
	private void OnOpenPopup()
	{
		// SafeAction.Wrap ties the callback to this component, so the completion handler is bound
		// to this screen.
		EBUI_TransitionManager.Instance.RunIntroTransitions(gameObject, EB.SafeAction.Wrap(this, OnTransitionInComplete));
	}
#endregion

	private void OnTransitionInComplete()
	{
		// The intro sequence is shown only in owned mode, and only while none of the three parts
		// tutorials are marked done.
		if (showOwned && !Profile.Instance.IsTutorialDone("sequence_tutorial_parts_storeintro") &&
			!Profile.Instance.IsTutorialDone("sequence_tutorial_parts_myrobotintro") && 
			!Profile.Instance.IsTutorialDone("sequence_tutorial_parts"))
		{
			Object introTutorial = EB.Assets.Load("Prefab_Sequences/" + "sequence_tutorial_parts_myrobotintro");
			Instantiate(introTutorial);
		}
		
		// Both checks run after every intro; each returns at once when its mode or tutorial flags
		// do not match.
		DoPartsTutorial();
		DoUpgradeTutorial();
		
		_transitionedIn = true;
	}
	
	private void DoPartsTutorial()
	{
		// Store mode only; if the player already owns any one of the six base heads, the tutorial
		// is marked done rather than shown.
		if (!showOwned && !Profile.Instance.IsTutorialDone("sequence_tutorial_parts"))
		{
			//we should check if we own all the base heads of all 6 characters (if so, the tutorial shouldn't be done.)
			if (PartsTutorialCheck())
			{
				Profile.Instance.MarkTutorialDone("sequence_tutorial_parts");
			}
			else
			{
				Object tutorial = EB.Assets.Load("Prefab_Sequences/" + "sequence_tutorial_parts");
				Instantiate(tutorial);
			}
		}
	}
	
	private void DoUpgradeTutorial()
	{
		// Runs in owned mode once a part has been bought and the upgrade tutorial has not run yet.
		if (showOwned && Profile.Instance.IsTutorialDone("part_bought") && !Profile.Instance.IsTutorialDone("sequence_tutorial_myrobot"))
		{
			Object tutorial = EB.Assets.Load("Prefab_Sequences/" + "sequence_tutorial_myrobot");
			Instantiate(tutorial);
		}
	}
	
	private bool PartsTutorialCheck()
	{
		// The || chain stops at the first head with a count above zero, so one owned head is
		// enough to return true.
		return (EB.Sparx.Hub.Instance.InventoryManager.GetCount("cholotron_head_1") > 0 ||
		        EB.Sparx.Hub.Instance.InventoryManager.GetCount("lancebot_head_1") > 0 ||
		        EB.Sparx.Hub.Instance.InventoryManager.GetCount("steambot_head_1") > 0 ||
		        EB.Sparx.Hub.Instance.InventoryManager.GetCount("donbot_head_1") > 0 ||
		        EB.Sparx.Hub.Instance.InventoryManager.GetCount("bettybot_head_1") > 0 ||
		        EB.Sparx.Hub.Instance.InventoryManager.GetCount("samuroid_head_1") > 0);
	}

	private void Awake()
	{
		// The table helper is added in code, so it exists before Start configures it and before
		// OnCacItemsReady fills it.
		tableHelper = gameObject.AddComponent<TableHelperUI>();

		arrowLeft = EB.Util.GetObjectExactMatch(gameObject, "ArrowButtonLeft");
		arrowRight = EB.Util.GetObjectExactMatch(gameObject, "ArrowButtonRight");
		
		// Gathers the sprites that UpdateBackgroundTint colours by mode: three named backgrounds
		// plus the unselected background of each category tab.
		backgroundsToTint = new List<UISprite>();
		GameObject backObj = EB.Util.GetObjectExactMatch(gameObject, "BackgroundTinted");
		InitBackgroundTint(backObj);
		backObj = EB.Util.GetObjectExactMatch(gameObject, "ItemBackground");
		InitBackgroundTint(backObj);
		backObj = EB.Util.GetObjectExactMatch(gameObject, "ItemNameBackground");
		InitBackgroundTint(backObj);
		
		GameObject[] checkboxTabs = EB.Util.GetObjects(gameObject, "CheckboxCategoryTab");
		foreach (GameObject tab in checkboxTabs)
		{
			GameObject unselected = EB.Util.GetObjectExactMatch(tab, "Unselected");
			backObj = EB.Util.GetObjectExactMatch(unselected, "Background");
			InitBackgroundTint(backObj);
		}
		
		// Store default pos of grid because it gets moved
		GameObject grid = EB.Util.GetObjectExactMatch(gameObject, "Grid");
		
		// Save grid initial postions
		if (grid != null)
		{
			// If no object is named Grid, both saved values stay zero and ResetTable writes zeros
			// back.
			initialGridPosition = grid.transform.localPosition;
			UIPanel panel = grid.GetComponent<UIPanel>();
			if (panel != null)
			{
				initialGridClipping = panel.clipRange;
			}
		}
		
		// Buttons are wired in Awake, so their handlers are in place before any Start runs.
		InitializeStaticGui();
	}
	
	private void InitBackgroundTint(GameObject bgObj)
	{
		// Skips a missing object or an object without a UISprite, so a missing background leaves a
		// gap in the tint list and does not throw.
		if (bgObj != null)
		{
			UISprite backSprite = bgObj.GetComponent<UISprite>();
			if (backSprite != null)
			{
				backgroundsToTint.Add(backSprite);
			}
		}
	}

	// Use this for initialization
	private void Start () 
	{
		// Init details & connect buttons
		detailedItem = EB.Util.FindComponent<CacUiItem>(gameObject);
		// Clears the detail panel until a grid item is tapped; OnCacItemsReady clears it again
		// whenever the grid is rebuilt.
		detailedItem.metaData = null;
		detailedItem.UpdateArt();
		// OnCacItemsReady may have subscribed these already, so they are removed first.
		detailedItem.buyButton.onButtonClick -= OnBuy;
		detailedItem.buyButton.onButtonClick += OnBuy;
		detailedItem.equipButton.onButtonClick -= OnEquip;
		detailedItem.equipButton.onButtonClick += OnEquip;
		if (detailedItem.upgradeButton != null)
		{
			detailedItem.upgradeButton.onButtonClick += OnUpgrade;
		}
		
		// Cac Control
		cacItemFactory = EB.Util.FindComponent<CacItemFactory>(gameObject);

		// Cac pic
		cacDisplay = EB.Util.FindComponent<CacDisplay>(gameObject);
		// Turns off idle animations and face swapping on the model display while this screen uses
		// it for previews.
		cacDisplay.PlayBoredAnimations = false;
		cacDisplay.SwapFace = false;
		
		// Setup Table Helper
		tableHelper.SetMaxVisibleItems(6);
		tableHelper.SetDelta(2);
		
		// Tints the backgrounds before the first frame, so they match showOwned as set on the
		// component.
		UpdateBackgroundTint();
		
		// The toggle label names the mode the button switches to: owned mode shows the store label
		// and store mode shows the owned label.
		EB.UIUtils.SetLabelContents(toggleOwnedButton, "Label", showOwned ? "ID_UI_CAC_STORE" : "ID_UI_CAC_OWNED");
		
		GameObject bgObj = ScreenManager.Instance.FindPopup("BackgroundUI");
		BackgroundUI bgUI = EB.Util.FindComponent<BackgroundUI>(bgObj);
		// Hides the cliff on the shared background popup; CleanupAndClose shows it again when the
		// screen closes.
		bgUI.ShowCliff(false);
		
		// fade out
		ScreenManager.Instance.FadeOut(null);
	}
	
	private void OnInventoryUpdated()
	{
		// Redraws the grid cell of the part last sent to the upgrade popup, then the detail panel,
		// so new upgrade progress shows on both.
		UpdateArt(upgradingPart);
		detailedItem.UpdateArt();
	}
	
	private void InitializeStaticGui()
	{
		List<string> categoryCheckboxes = new List<string>();
		// For all buttons in this object
		
		foreach (UICheckbox checkbox in EB.Util.FindAllComponents<UICheckbox>(gameObject))
		{
			// See if they are a category tab
			if (checkbox.name.Contains("CheckboxCategoryTab"))
			{
				categoryCheckboxes.Add(checkbox.name);
				
				TabButtonScript tabButton = EB.Util.FindComponent<TabButtonScript>(checkbox.gameObject);
				// Every category tab sends its selection to OnChangeCategory, which turns the tab
				// name back into an index through categoryTabNameToIndex.
				tabButton.onTabSelected += OnChangeCategory;
			}
		}
		
		// The index of each tab is its place in the sorted list of names, so tabs named
		// CheckboxCategoryTab0, 1 and 2 get 0, 1 and 2, which OnChangeCategory casts to a Category
		// value.
		categoryCheckboxes.Sort();
		for (int i = 0; i < categoryCheckboxes.Count; i++)
		{
			categoryTabNameToIndex.Add(categoryCheckboxes[i], i);
		}
		
		// Set up stats button
		GameObject myStatsButton = EB.Util.GetObjectExactMatch(gameObject, "MyStatsButton");
		ButtonScript buttonScript = EB.Util.FindComponent<ButtonScript>(myStatsButton);
		buttonScript.onButtonClick += OnMyStats;
		// The stats button is wired but hidden; PrepareForSubscreen also hides it every time it
		// runs.
		NGUITools.SetActive(myStatsButton, false);  // Turn it off!!!!

		// Set up Owned/Store toggle button
		toggleOwnedButton = EB.Util.GetObjectExactMatch(gameObject, "ToggleOwnedButton");
		buttonScript = EB.Util.FindComponent<ButtonScript>(toggleOwnedButton);
		buttonScript.onButtonClick += OnToggleOwned;

		// Set up upgrade screen button
		upgradeScreenButton = EB.Util.GetObjectExactMatch(gameObject, "UpgradeScreenButton");
		buttonScript = EB.Util.FindComponent<ButtonScript>(upgradeScreenButton);
		buttonScript.onButtonClick += OnUpgradeScreen;

		// Set up Close button
		GameObject closeButton = EB.Util.GetObjectExactMatch(gameObject, "BackButton");
		buttonScript = EB.Util.FindComponent<ButtonScript>(closeButton);
		buttonScript.onButtonClick += OnBack;
		
		// Setup scrollbar
		// We check for null because it gets toggled between a vertical and horizontal view.
		GameObject bar = EB.Util.GetObjectExactMatch(gameObject, "Scroll Bar");
		if (bar != null)
		{
			scrollBar = EB.Util.GetObjectExactMatch(gameObject, "Scroll Bar").GetComponent<UIScrollBar>();
			// Only the press is caught here; the release is found by Update polling the mouse
			// button.
			UIEventListener.Get(scrollBar.background.gameObject).onPress += OnScrollDrag;
		}
		
		// Add tab buttons
		GameObject arrowLeft = EB.Util.GetObjectExactMatch(gameObject, "ArrowButtonLeft");
		buttonScript = EB.Util.FindComponent<ButtonScript>(arrowLeft);
		buttonScript.onButtonClick += OnArrowLeft;

		GameObject arrowRight = EB.Util.GetObjectExactMatch(gameObject, "ArrowButtonRight");
		buttonScript = EB.Util.FindComponent<ButtonScript>(arrowRight);
		buttonScript.onButtonClick += OnArrowRight;
	}
	
	private void OnScrollDrag(GameObject caller, bool pressed)
	{
		// Starts drag tracking only on a press and only while input is on; the release is left to
		// Update.
		if (_enableInput && pressed)
		{
			mScrollbarDragging = true;
		}
	}
	
	public void UpdateAttributes()
	{
		// Shows plain totals with no preview, or a comparison against the previewed part while one
		// is set.
		if (!isPreviewingPart)
		{
			UpdateEquippedAttributes();
		}
		else
		{
			UpdateComparedAttributes(previewPartHash);
		}
	}
	
	public void RefreshData()
	{
		// Rebuilds everything for the current mode: attributes, model preview, metadata cache,
		// grid, table position and the detail panel.
		UpdateAttributes();
		
		ResetCacDisplay();
		cacItemFactory.RefreshMetadataCache(showOwned);
		cacItemFactory.Reset();
		ResetTable();
		
		if (detailedItem != null)
		{
			detailedItem.UpdateArt();
			
			// Also redraws the grid cell of the part shown in the detail panel, so its owned or
			// equipped state matches the new data.
			if (detailedItem.metaData != null)
			{
				int hash = detailedItem.metaData.hash;
				UpdateArt(hash);
			}
		}
	}
	
	private void UpdateArt(int hash)
	{
		CacGridItem updateItem = CacGridItem.GetItem(hash);
		// Uses the object's bool conversion, so a missing or destroyed grid item is skipped.
		if (updateItem)
		{
			updateItem.UpdateArt();
		}
	}
	
	private void UpdateHighlighted(int hash, bool hl)
	{
		CacGridItem updateItem = CacGridItem.GetItem(hash);
		if (updateItem)
		{
			updateItem.isHighlighted = hl;
			updateItem.UpdateArt();
		}
	}
	
	public void EquipItem(CharacterDB.MetaData part)
	{
		// Equipping the part that is already equipped does nothing, not even a respawn of the
		// model.
		if (currentlyEquippedItemHash == part.hash)
		{
			return;
		}
		
		// Keeps the previewed hash, or the equipped one when there is no preview, so the grid can
		// be told which cell stops being the shown part.
		int oldHash = previewPartHash;
		if (oldHash == -1)
		{
			oldHash = currentlyEquippedItemHash;
		}
		
		// Writes the part and its saved upgrade progress into the local recipe, then respawns the
		// model with Recipe cleared.
		CharacterManager.Instance.LocalPlayer.recipe.SetPart(part, Profile.Instance.GetPartUpgradeProgress(part.hash));
		CharacterManager.Instance.UpdateLocalCharacter();
		cacDisplay.Recipe = null;
		cacDisplay.SpawnPlayer();

		// Redraws the old equipped cell before the hash moves and the new cell after it, so both
		// cells change their equipped art.
		UpdateArt(currentlyEquippedItemHash);
		currentlyEquippedItemHash = part.hash;
		UpdateArt(currentlyEquippedItemHash);
		
		
		UpdatePreviewInGrid(oldHash, currentlyEquippedItemHash);
		// Equipping ends any preview, so the attribute rows go back to plain totals.
		previewPartHash = -1;
		UpdateAttributes();
	}
	
	public void PreviewPart(CharacterDB.Category category, int hash)
	{
		int oldHash = previewPartHash;
		
		// Tapping the equipped part ends the preview and shows the local player's own recipe
		// again.
		if (hash == currentlyEquippedItemHash)
		{
			previewPartHash = -1;
			CharacterDB.Recipe recipe = CharacterManager.Instance.LocalPlayer.recipe;
			cacDisplay.Recipe = recipe;
			cacDisplay.SpawnPlayer();
		}
		else
		{
			previewPartHash = hash;
			
			// Builds a copy, so the previewed part never enters the local player's recipe; this
			// needs a new Recipe's arrays to be at least as long as the local ones.
			CharacterDB.Recipe recipe = new CharacterDB.Recipe();
			CharacterDB.Recipe lrecipe = CharacterManager.Instance.LocalPlayer.recipe;
			// copy from local recipe
			for (int i = 0; i < lrecipe.parts.Length; i++)
			{
				recipe.parts[i] = lrecipe.parts[i];
			}
			for (int i = 0; i < lrecipe.UpgradeProgress.Length; i++)
			{
				recipe.UpgradeProgress[i] = lrecipe.UpgradeProgress[i];
			}

			
			// The category enum value is used as the slot index in both parts and UpgradeProgress.
			recipe.parts[(int)category] = hash;
			recipe.UpgradeProgress[(int)category] = 0; // reset to 0 so it shows the base part art
			cacDisplay.Recipe = recipe;
			cacDisplay.SpawnPlayer();
		}
		
		UpdatePreviewInGrid(oldHash, previewPartHash);
		UpdateAttributes();
	}

	private void ResetCacDisplay()
	{
		// Returns early when nothing is previewed, so callers can call it whatever the state is.
		if (!isPreviewingPart) 
		{
			return;
		}
		
		int oldHash = previewPartHash;
		previewPartHash = -1;

		// Clearing Recipe before SpawnPlayer matches EquipItem and shows the model without the
		// preview copy.
		cacDisplay.Recipe = null;
		cacDisplay.SpawnPlayer();
		
		ResetTable();
		
		UpdatePreviewInGrid(oldHash, previewPartHash);
	}
	
	private void UpdatePreviewInGrid(int oldHash, int newHash)
	{
		CharacterDB.Recipe recipe = CharacterManager.Instance.LocalPlayer.recipe;
		int realHash = recipe.parts[(int)cacItemFactory.cacCategory];
		
		if (oldHash == -1)
		{
			oldHash = realHash;
		}
		
		if (newHash == -1)
		{
			newHash = realHash;
		}
	}
	
	private void UpdateEquippedAttributes()
	{
		// Fills the rows Attribute0, Attribute1 and so on in enum order, one row for each
		// attribute type.
		GameObject attribPanel = EB.Util.GetObjectExactMatch(gameObject, "AttributesPanel");
		int curIndex = 0;
		
		foreach (RobotAttribute.RobotAttributeType attrib in System.Enum.GetValues(typeof(RobotAttribute.RobotAttributeType)))
		{
			float value = Profile.Instance.GetRobotAttributeValue(attrib);
			
			GameObject newAttribObj = EB.Util.GetObjectExactMatch(attribPanel, "Attribute" + curIndex);
			newAttribObj.SetActive(true);
			
			EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeName", "ID_UI_ATTRIBUTE_" + attrib.ToString().ToUpper());
			
			// Health is shown as stored; every other attribute is multiplied by ten and rounded by
			// the "0" format, so 0.37 is shown as 4.
			if (attrib == RobotAttribute.RobotAttributeType.Health)
			{
				string text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", value.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeValue", text);
			}
			else
			{
				value = value * 10.0f;
				string text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", value.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeValue", text);
			}
			
			//blank changed label until we hit preview mode
			EB.UIUtils.SetLabelContents(newAttribObj, "LabelChangedAttributeValue", string.Empty);
			
			//hide arrows until we hit preview mode
			EB.Util.GetObjectExactMatch(newAttribObj, "SpriteArrowTintable").SetActive(false);
			EB.Util.GetObjectExactMatch(newAttribObj, "SpriteArrowOutline").SetActive(false);
			
			GameObject iconObject = EB.Util.GetObjectExactMatch(newAttribObj, "SpriteAttributes");
			EB.Util.FindComponent<UISprite>(iconObject).spriteName = "attrib_" + attrib.ToString().ToLower();
			
			curIndex++;
		}
		
		// Hides the slots left over after the last attribute, up to MaxAttributesShown; with three
		// attribute types, slots 3 and 4 are hidden.
		for(; curIndex < MaxAttributesShown; curIndex++)
		{
			GameObject newAttribObj = EB.Util.GetObjectExactMatch(attribPanel, "Attribute" + curIndex);
			newAttribObj.SetActive(false);
		}
	}
	
	private void UpdateComparedAttributes(int compareToHash)
	{
		GameObject attribPanel = EB.Util.GetObjectExactMatch(gameObject, "AttributesPanel");
		// The part now equipped in the factory's category, whose share is taken out of the totals
		// before the candidate's share is added.
		int curPartHash = CharacterManager.Instance.LocalPlayer.recipe.GetPart(cacItemFactory.cacCategory);
		int curIndex = 0;
		UIPanel panel = null;
		
		foreach (RobotAttribute.RobotAttributeType attrib in System.Enum.GetValues(typeof(RobotAttribute.RobotAttributeType)))
		{
			float value = Profile.Instance.GetRobotAttributeValue(attrib);
			float comparedValue = value;		
			// Swaps one part's share for another: with a total of 2.0, a current share of 0.5 and
			// a candidate share of 0.8, the compared value is 2.3, shown as 20 and 23 after
			// scaling.
			comparedValue -= PartManager.Instance.GetUpgradedPartAttributeValue(curPartHash, attrib);
			comparedValue += PartManager.Instance.GetUpgradedPartAttributeValue(compareToHash, attrib);
			
			GameObject newAttribObj = EB.Util.GetObjectExactMatch(attribPanel, "Attribute" + curIndex);
			newAttribObj.SetActive(true);
			
			EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeName", "ID_UI_ATTRIBUTE_" + attrib.ToString().ToUpper());
			
			if (attrib == RobotAttribute.RobotAttributeType.Health)
			{
				string text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", value.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeValue", text);
				
				text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", comparedValue.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelChangedAttributeValue", text);
			}
			else
			{
				value = value * 10.0f;
				// Both values are scaled before the comparison below, so the arrow direction is
				// decided on the same scale the labels use.
				comparedValue = comparedValue * 10.0f;
				
				string text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", value.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelAttributeValue", text);
				
				text = EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", comparedValue.ToString("0"));
				EB.UIUtils.SetLabelContents(newAttribObj, "LabelChangedAttributeValue", text);
			}
			
			GameObject labelObject = EB.Util.GetObjectExactMatch(newAttribObj, "LabelChangedAttributeValue");
			UILabel label = EB.Util.FindComponent<UILabel>(labelObject);
			
			GameObject arrowTintable = EB.Util.GetObjectExactMatch(newAttribObj, "SpriteArrowTintable");
			GameObject arrowOutline = EB.Util.GetObjectExactMatch(newAttribObj, "SpriteArrowOutline");
			UISprite arrowSprite = EB.Util.FindComponent<UISprite>(arrowTintable);
			
			// The arrow art points up at zero rotation; it is turned 180 degrees for a lower value
			// and -90 degrees for no change.
			if (comparedValue < value)
			{
				//something has "gotten worse" show a red down arrow
				label.color = statTintDecrease;
				arrowSprite.color = statTintDecrease;
				arrowTintable.transform.localEulerAngles = new Vector3(0, 0, 180);
				arrowTintable.SetActive(true);
				arrowOutline.SetActive(true);	
			}
			else if (comparedValue > value)
			{
				//something has gotten better, show a green up arrow
				label.color = statTintIncrease;
				arrowSprite.color = statTintIncrease;
				arrowTintable.transform.localEulerAngles = Vector3.zero;
				arrowTintable.SetActive(true);
				arrowOutline.SetActive(true);
			}
			else
			{
				//the difference between these two parts is NOTHING, display a flat arrow instead
				label.color = statTintNoChange;
				arrowSprite.color = statTintNoChange;
				arrowTintable.transform.localEulerAngles = new Vector3(0, 0, -90);
				arrowTintable.SetActive(true);	
				arrowOutline.SetActive(true);
			}
			
			// The outline copies the rotation of the tinted arrow so the two sprites stay
			// together.
			arrowOutline.transform.localEulerAngles = arrowTintable.transform.localEulerAngles;
			
			// Grab a panel from the last thing we tinted so we can re-panel it later.
			panel = panel == null ? arrowSprite.panel : panel;
			
			curIndex ++;
		}

		// Now hide the rest
		for(; curIndex < MaxAttributesShown; curIndex++)
		{
			GameObject newAttribObj = EB.Util.GetObjectExactMatch(attribPanel, "Attribute" + curIndex);
			newAttribObj.SetActive(false);
		}

		if (panel != null)
		{
			// Lets the panel pick up the new colours and rotations for one frame, then marks its
			// widgets static again on the next frame.
			panel.widgetsAreStatic = false;
			EB.Coroutines.NextFrame(EB.SafeAction.Wrap(this, ()=>{
				panel.widgetsAreStatic = true;
			}));
		}
	}
	
	private void OnChangeCategory(GameObject caller)
	{
		if (_enableInput)
		{
			// The lookup uses the parent's name, so the object that sends the event must be a
			// direct child of the tab checkbox.
			string tabName = caller.transform.parent.gameObject.name;
			if (categoryTabNameToIndex.ContainsKey(tabName))
			{
				int catIndex = categoryTabNameToIndex[tabName];
				
				// Only the first three tabs in sorted order change the category; other indices are
				// ignored.
				if (catIndex >= 0 && catIndex < 3)
				{
					// The preview and table are cleared before the category changes, so the old
					// category's preview does not carry over to the new grid.
					ResetCacDisplay();
					tableHelper.Clear();
					
					cacItemFactory.cacCategory = (CharacterDB.Category)catIndex;
					cacItemFactory.RefreshMetadataCache(showOwned);
					cacItemFactory.Reset();
				}
			}
		}
	}
	
	private void OnItemSelected(GameObject caller)
	{
		if (_enableInput)
		{
			EB.Debug.Log("MyRobotUI > OnItemSelected > " + caller.name);
			
			// Find the new selected item
			CacGridItem gridItem = caller.GetComponent<CacGridItem>();
			// Taps from objects without a CacGridItem are ignored.
			if (gridItem == null) { return; }

			// Get metadata
			CharacterDB.MetaData meta = gridItem.metaData;
			
			// When you tap on an item in the grid, update the detail box
			int oldSelectedHash = -1;
			if (detailedItem.metaData != null) 
			{ 
				oldSelectedHash = detailedItem.metaData.hash; 
			}
			
			int newSelectedHash = meta.hash; 
				
			UpdateHighlighted(oldSelectedHash, false);
			UpdateHighlighted(newSelectedHash, true);
			
			detailedItem.metaData = meta;
			detailedItem.UpdateArt();
			
			// Locked parts the player does not own still fill the detail panel but are not tried
			// on the model.
			if (meta.IsOwned || !meta.IsLocked)
			{
				PreviewPart(meta.category, meta.hash);
			}
		}
	}
	
	#region Button Callbacks
	private void OnBack(GameObject caller)
	{
		if (_enableInput)
		{
			// close this popup
			_enableInput = false;
			EBUI_TransitionManager.Instance.RunOutroTransitions(gameObject, OnTransitionOutComplete);
		}
	}
	
	private void OnTransitionOutComplete()
	{
		// Cleanup starts only after the outro and the fade-in have both finished, so the screen is
		// covered while the popup closes.
		ScreenManager.Instance.FadeIn(delegate() {
			EB.Coroutines.Run(CleanupAndClose());
		});
	}

	/// <summary>
	/// Static and run on the shared coroutine runner, so it does not depend on this component while
	/// the popup closes.
	/// </summary>
	private static IEnumerator CleanupAndClose()
	{
		GameObject bgObj = ScreenManager.Instance.FindPopup("BackgroundUI");
		BackgroundUI bgUI = EB.Util.FindComponent<BackgroundUI>(bgObj);
		bgUI.ShowCliff(true);
		
		ScreenManager.Instance.ClosePopup();

		// Grid items and pooled textures are released before unused assets are unloaded, so the
		// unload can free them.
		CacGridItem.ClearItems();
		
		TexturePoolManager.Instance.ClearPool(false);

		yield return EB.Assets.UnloadUnusedAssets();
		
		GameObject statusBarObj = ScreenManager.Instance.GetPersistentScreen("StatusBar");
		if (null != statusBarObj)
		{
			StatusBarUI statusBarUI = statusBarObj.GetComponent<StatusBarUI>();
			statusBarUI.UpdateHoFElements(true);
		}
		
		// The profile is saved only after the unload wait, as the last step of closing.
		Profile.Instance.Save();
	}
	
	private void PrepareForSubscreen(bool state)
	{
		inSubScreen = state;
		// The stats button is hidden on both entry and exit, unlike the other controls, which come
		// back when state is false.
		EB.Util.GetObjectExactMatch(gameObject, "MyStatsButton").SetActive(false);
		EB.Util.GetObjectExactMatch(gameObject, "ToggleOwnedButton").SetActive(!state);
		EB.Util.GetObjectExactMatch(gameObject, "UpgradeScreenButton").SetActive(!state);
		EB.Util.GetObjectExactMatch(gameObject, "CheckboxContainer").SetActive(!state);
		EB.Util.GetObjectExactMatch(gameObject, "Background").SetActive(!state);
		EB.Util.GetObjectExactMatch(gameObject, "BackButton").SetActive(!state);
		// The arrows show only outside a sub-screen and when the items fill more than one grid
		// page; with a 3 by 2 grid, 7 items show them and 6 do not.
		EnableNavigation(!state && (cacItemFactory.GetNumItems() >
		cacItemFactory.gridItemsVertical * cacItemFactory.gridItemsHorizontal));
		// Moves the two panels up by 1000 on entry and back on exit, so calls must pair true with
		// false or the panels drift by 1000 each time.
		EB.Util.GetObjectExactMatch(gameObject, "RobotPartsPanel").transform.Translate(0, state ? 1000 : -1000, 0);
		EB.Util.GetObjectExactMatch(gameObject, "CacItem").transform.Translate(0, state ? 1000 : -1000, 0);
	}
	
	private void OnMyStats(GameObject caller)
	{
		if (_enableInput)
		{
			PrepareForSubscreen(true);
			GameObject myRobotStatsObj = ScreenManager.Instance.OpenPopup("MyRobotStatsUI", true, false, false, true);
			MyRobotStatsUI myRobotStats = EB.Util.FindComponent<MyRobotStatsUI>(myRobotStatsObj);
			myRobotStats.SetParentScreen(this);
		}
	}

	private void OnUpgradeScreen(GameObject caller)
	{
		if (_enableInput)
		{
			PrepareForSubscreen(true);
			// Ends any preview first, so the upgrade screen opens over the equipped parts and the
			// attribute rows show plain totals.
			ResetCacDisplay();
			UpdateAttributes();
			GameObject myRobotUpgradeObj = ScreenManager.Instance.OpenPopup("MyRobotUpgradeUI", true, false, false, true);
			MyRobotUpgradeUI myRobotUpgrade = EB.Util.FindComponent<MyRobotUpgradeUI>(myRobotUpgradeObj);
			myRobotUpgrade.SetParentScreen(this);
		}
	}

	public void EnableNavigation(bool enable)
	{
		NGUITools.SetActive(arrowLeft, enable);
		NGUITools.SetActive(arrowRight, enable);
	}

	public void ForceOwned(bool owned)
	{
		// Toggles only on a mismatch, through the same path as the button, so it also does nothing
		// while input is off.
		if (showOwned != owned)
		{
			OnToggleOwned(null);
		}
	}

	public void OnToggleOwned(GameObject caller)
	{
		if (_enableInput)
		{
			// The flag flips at once, but the grid and tints change only when the outro completes.
			showOwned = !showOwned;
			GameObject goTransition = EB.Util.GetObjectExactMatch(gameObject, "MainPanelTransition");
			EBUI_TransitionManager.Instance.RunOutroTransitions(goTransition, OnTransitionOutToggleComplete);
		}
	}
	
	private void OnTransitionOutToggleComplete()
	{
		Debug.Log("Transition out toggle complete");
		// Swaps the content while the panel is transitioned out, then runs the mode tutorials,
		// then plays the intro.
		UpdateOwned(showOwned);
		
		DoPartsTutorial();
		DoUpgradeTutorial();
		
		GameObject goTransition = EB.Util.GetObjectExactMatch(gameObject, "MainPanelTransition");
		EBUI_TransitionManager.Instance.RunIntroTransitions(goTransition, EB.SafeAction.Wrap(this, OnTransitionInToggleComplete));
	}
	
	private void OnTransitionInToggleComplete()
	{
		Debug.Log("Transition in toggle complete");
	}

	private void UpdateOwned(bool show)
	{
		EB.Debug.Log("MyRobotUI > UpdateOwned > is owned state: " + show);

		EB.UIUtils.SetLabelContents(toggleOwnedButton, "Label", showOwned ? "ID_UI_CAC_STORE" : "ID_UI_CAC_OWNED");

		ResetCacDisplay();
		cacItemFactory.RefreshMetadataCache(showOwned);
		cacItemFactory.Reset();
		ResetTable();
		
		// The table is reset here and again by Update on the next frame, once the factory's new
		// items exist.
		refreshTable = true;

		UpdateBackgroundTint();

		// Finds the tab by the name CheckboxCategoryTab plus the category number and reselects it
		// so it matches the current category.
		GameObject checkboxTabObj = EB.Util.GetObjectExactMatch(gameObject, "CheckboxCategoryTab" + (int)cacItemFactory.cacCategory);	
		if (checkboxTabObj != null)
		{
			TabButtonScript checkboxTab = checkboxTabObj.GetComponentInChildren<TabButtonScript>();
			if (checkboxTab != null)
			{
				checkboxTab.SetSelected(true);
			}
		}
	}
	
	private void UpdateBackgroundTint()
	{
		foreach (UISprite backSprite in backgroundsToTint)
		{
			// The backgrounds take the tint of the current mode.
			backSprite.color = showOwned ? Tuning.Instance.ColorTint_Owned : Tuning.Instance.ColorTint_Store;
		}
		GameObject toggleBack = EB.Util.GetObjectExactMatch(toggleOwnedButton, "Background");
		UISprite toggleBackSprite = toggleBack.GetComponent<UISprite>();
		// The toggle button takes the tint of the other mode, the mode a tap would switch to.
		toggleBackSprite.color = showOwned ? Tuning.Instance.ColorTint_Store : Tuning.Instance.ColorTint_Owned;
	}

	public void OnSubscreenClose()
	{
		// Data is refreshed before the controls come back, so the grid reflects anything the
		// sub-screen changed.
		RefreshData();
		PrepareForSubscreen(false);
		
		// if this screen hasn't been opened by the intro yet, do it here
		if (!_transitionedIn)
		{
			OnOpenPopup();
		}
	}
	
	private void OnEquip(GameObject caller)
	{
		if (_enableInput)
		{
			// Finds the CacUiItem above the button, so one handler works for any equip button
			// inside an item.
			CacUiItem caci = EB.Util.FindComponentUpwards<CacUiItem>(caller);
			EquipItem(caci.metaData);
			caci.UpdateArt();
		}
	}
	
	private void OnUpgrade(GameObject caller)
	{
		CacUiItem caci = EB.Util.FindComponentUpwards<CacUiItem>(caller);
		
		if(caci != null)
		{
			// Opens the upgrade popup for the detail panel's part and records its hash for
			// OnInventoryUpdated.
			UITexture partTexture = EB.Util.FindComponent<UITexture>(caci.gameObject);
			
			GameObject upgradeObj = ScreenManager.Instance.OpenPopup("UpgradeUI", true, true, false, true);
			UpgradeUI upgradeUI = EB.Util.FindComponent<UpgradeUI>(upgradeObj);
			upgradeUI.SetParameters(caci.metaData);
			upgradeUI.parentScreen = gameObject;
			upgradingPart = caci.metaData.hash;
		}
	}
	
	private void OnBuy(GameObject caller)
	{
		if (_enableInput)
		{
			CacUiItem caci = EB.Util.FindComponentUpwards<CacUiItem>(caller);
			CharacterDB.MetaData metaData = caci.metaData;
			
			// An empty detail panel has no metadata, so the buy popup is not opened for it.
			if (metaData != null)
			{
				GameObject partBuyObj = ScreenManager.Instance.OpenPopup("MyRobotPartUI", true, true, false, true);
				MyRobotPartUI partBuyUI = EB.Util.FindComponent<MyRobotPartUI>(partBuyObj);
				partBuyUI.SetParameters(metaData, this);
			}
		}
	}
	#endregion
	
	#region Cac item callbacks
	private void OnCacItemsReady(CharacterDB.Category category)
	{
		// Clear the datatable
		tableHelper.Clear();
		
		// Init datatable
		foreach (DummyGridItem dummy in EB.Util.FindAllComponents<DummyGridItem>(gameObject))
		{
			tableHelper.AddItem(dummy.gameObject);
		}
		tableHelper.CenterOnCurrentItem();
		
		// Looked up lazily because this callback can run before Start has set cacItemFactory.
		if (cacItemFactory == null)
		{
			cacItemFactory = EB.Util.FindComponent<CacItemFactory>(gameObject);
		}
		// Clear our current state
		currentlyEquippedItemHash = CharacterManager.Instance.LocalPlayer.recipe.parts[(int)cacItemFactory.cacCategory];
		
		previewPartHash = -1;
		UpdatePreviewInGrid(0, -1);
		
		// With the preview cleared, this shows plain totals for the new category.
		UpdateAttributes();
		ResetTable();

		// Refresh table on Update, can't do it in the middle of the 
		// frame as currently an event is being called in an item.
		refreshTable = true;
		
		// If the detail panel is still unset, it is found and wired here; Start removes these
		// handlers before adding them again, so they are not added twice.
		if (detailedItem == null)
		{
			detailedItem = EB.Util.FindComponent<CacUiItem>(gameObject);
			if (detailedItem != null)
			{
				detailedItem.metaData = null;
				detailedItem.UpdateArt();
				detailedItem.buyButton.onButtonClick += OnBuy;
				detailedItem.equipButton.onButtonClick += OnEquip;
			}
			else
			{
				EB.Debug.LogError("Detailed Item is still null!!! How?!?");
			}
		}
		
		// Clear the detailed item		
		detailedItem.metaData = null;
		detailedItem.UpdateArt();
	}
	#endregion
	
	private void OnArrowLeft(GameObject caller)
	{
		if (_enableInput)
		{
			tableHelper.OnScrollLeft();
		}
	}
	
	private void OnArrowRight(GameObject caller)
	{
		if (_enableInput)
		{
			tableHelper.OnScrollRight();
		}
	}
	
	/// <summary>
	/// Update is called in one frame after the CacItems are ready if refreshTable is true
	/// </summary>
	private void Update()
	{
		// Runs once per flagged refresh, and also sets arrow visibility by the same one-page test
		// that PrepareForSubscreen uses.
		if (refreshTable)
		{
			ResetTable();
			EnableNavigation(!inSubScreen && (cacItemFactory.GetNumItems() > 
				cacItemFactory.gridItemsVertical * cacItemFactory.gridItemsHorizontal));
			refreshTable = false;
		}
		
		//center grid when user lifts finger / mouse from releasing the scroll bar
		if (mScrollbarDragging && !Input.GetMouseButton(0))
		{
			tableHelper.CenterOnCurrentItem();
			mScrollbarDragging = false;
		}
	}
	
	private void EnableInput(bool enable)
	{
		// Also turns the draggable panel on or off, so dragging matches the button state.
		_enableInput = enable;
		
		EB.Util.FindComponent<UIDraggablePanel>(gameObject).enabled = enable;

	}

	private void OnFETutorialToggleOwned()
	{
		// Same as OnToggleOwned but with no input check, so it still runs when input is off.
		showOwned = !showOwned;
		GameObject goTransition = EB.Util.GetObjectExactMatch(gameObject, "MainPanelTransition");
		EBUI_TransitionManager.Instance.RunOutroTransitions(goTransition, OnTransitionOutToggleComplete);
	}
	
	private void OnFETutorialUpgrade()
	{
		// Opens the upgrade sub-screen like OnUpgradeScreen, without the input check or the
		// preview reset.
		PrepareForSubscreen(true);
		GameObject myRobotUpgradeObj = ScreenManager.Instance.OpenPopup("MyRobotUpgradeUI", true, false, false, true);
		MyRobotUpgradeUI myRobotUpgrade = EB.Util.FindComponent<MyRobotUpgradeUI>(myRobotUpgradeObj);
		myRobotUpgrade.SetParentScreen(this);
	}
	
	private void OnTutorialSelect(string partName)
	{
		// Highlights and previews the named head like a grid tap, but with no owned or locked
		// check.
		CharacterDB.MetaData meta = GetPartFromString(partName);
		if (meta != null)
		{
			int oldHash = -1;
			if (detailedItem.metaData != null) 
			{ 
				oldHash = detailedItem.metaData.hash; 
			}
			
			int newHash = meta.hash; 
				
			UpdateHighlighted(oldHash, false);
			UpdateHighlighted(newHash, true);
			
			detailedItem.metaData = meta;
			detailedItem.UpdateArt();
			
			PreviewPart(meta.category, meta.hash);
		}
	}
	
	private void OnTutorialBuy(string partName)
	{
		CharacterDB.MetaData meta = GetPartFromString(partName);
		if (meta != null)
		{
			GameObject partBuyObj = ScreenManager.Instance.OpenPopup("MyRobotPartUI", true, true, false, true);
			MyRobotPartUI partBuyUI = EB.Util.FindComponent<MyRobotPartUI>(partBuyObj);
			partBuyUI.SetParameters(meta, this);
		}
	}
	
	private CharacterDB.MetaData GetPartFromString(string partName)
	{
		// Searches only the head category and returns the first part whose name matches exactly,
		// or null when none does.
		foreach (CharacterDB.MetaData m in CharacterDB.GetCategory(CharacterDB.Category.kHead))
		{
			if (m.name == partName)
				return m;
		}
		return null;
	}
	
	private void ResetTable()
	{
		// Refreshes the table first, then puts back the grid position and clip range saved in
		// Awake from the object named Grid.
		tableHelper.Refresh();
		
		// Reset grid position and clipping if they were changed
		GameObject go = cacItemFactory.targetGrid.gameObject;
		
		if (go != null)
		{
			go.transform.localPosition = initialGridPosition;
			
			UIPanel panel = go.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.clipRange = initialGridClipping;
			}
		}
	}

}
