/*
 * Drives the gacha screen: it builds the table items from GachaManager data, lets the player
 * select one, charges the chosen currency and asks the server for a pick, which the spinner then
 * animates. Awake finds child objects by exact name and locks input. Start fades out, then polls
 * until GachaManager is ready, builds the tables and runs the intro, whose completion unlocks
 * input. A spin click first checks gacha timestamps and then either purchases or rebuilds the
 * tables. The isUiLocked and tutorialInputLock flags both feed UpdateInteractiveElements, and the
 * status bar's currency flags are held from the purchase until it ends or fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EB.Sequence;

// This center the scratchers in the visible area correctly;
// This also handles displaying and purchasing gacha rolls
public class GachaUI : MonoBehaviour
{
	public const int NumGachaTables = 4;
	
	/// <summary>
	/// Vertical spacing between stacked tables. BuildTables adds it once per index, so with 122 the
	/// table at index 3 sits 366 units above the prefab's own local position.
	/// </summary>
	public  float gachaTableItemOffset     = 122f;
	public  GameObject gachaTableItemPrefab;
	
	private MenuButtonScript spinBtn;
	private ButtonScript backBtn;
	private List<GachaTableItem> tableItems;
	private StatusBarUI statusBarUi;
	private GachaSpinner gachaSpinner;
	private UITutorialArrow spinTutorialArrow;
	private GachaAttract gachaAttract;

	/// <summary>
	/// XP granted by the current pick. It is stored when the server answers and paid out by
	/// OnSpinAnimationComplete, which then resets it to zero so the reward is shown once.
	/// </summary>
	private EB.SafeInt xpRewardPending;
	
	private Collider spinBtnCollider; // serves as both the physical clickable area, but also aids in tutorial hover detection
	
	private bool isUiLocked = false; // while communicating replies
	private bool tutorialInputLock = false; // while we are in the tutorial lock, we cannot accept any user input

	/// <summary>
	/// Table items call this. Every other table is forced to Unselected, so afterwards only
	/// newSelection can be selected. A null argument clears all tables and closes the spinner.
	/// </summary>
	public void SetSelectedTable(GachaTableItem newSelection)
	{
		EB.Debug.Log("GachaUI > SetSelectedTable > newSelection:" + ((newSelection != null) ? newSelection.name : "<null>"));

		// set all other tables to unselected
		foreach (GachaTableItem table in tableItems)
		{
			if (table != newSelection)
			{
				table.Selected = GachaTableItem.Selection.Unselected;
			}
		}

		if (newSelection == null)
		{
			gachaSpinner.Close();
		}
		else
		{
			gachaSpinner.Open();
		}
		UpdateInteractiveElements();
	}
	
	/// <summary>
	/// Used by the tutorial. It only flips tutorialInputLock; UpdateInteractiveElements combines
	/// that with isUiLocked, so either flag alone holds input off.
	/// </summary>
	public void EnableInput(bool enable)
	{
		tutorialInputLock = !enable;
		UpdateInteractiveElements();
	}
	
	/// <summary>
	/// Matching is by GameObject name, and table items are named from the prefab name plus their
	/// index, so a tutorialId must use that form. The state is set directly here, and the next
	/// UpdateInteractiveElements call overwrites it.
	/// </summary>
	public void EnableButton(TutorialHook.Parameters parameters)
	{
		Debug.Log("> Tutorial has requested activation of button: " + parameters.tutorialId);
		
		foreach (GachaTableItem table in tableItems)
		{
			if(table.name == parameters.tutorialId)
			{
				table.SetInteractive(true);
			}
		}
		
		if(spinBtn.name == parameters.tutorialId)
		{
			SetSpinButtonActive(true);
		}
		
		if(backBtn.name == parameters.tutorialId)
		{
			backBtn.SetEnabled(true);
		}
	}
	
	/// <summary>
	/// Same name matching as EnableButton, but it switches the matched elements off.
	/// </summary>
	public void DisableButton(TutorialHook.Parameters parameters)
	{
		Debug.Log("> Tutorial has requested deactivation of button: " + parameters.tutorialId);
		
		foreach (GachaTableItem table in tableItems)
		{
			if(table.name == parameters.tutorialId)
			{
				table.SetInteractive(false);
			}
		}
		
		if(spinBtn.name == parameters.tutorialId)
		{
			SetSpinButtonActive(false);
		}
		
		if(backBtn.name == parameters.tutorialId)
		{
			backBtn.SetEnabled(false);
		}
	}

	/// <summary>
	/// Returns the first table whose selection is anything other than Unselected, or null when no
	/// table is selected.
	/// </summary>
	public GachaTableItem GetSelectedTable()
	{
		GachaTableItem result = tableItems.Find((GachaTableItem item) =>
			{
				return item.Selected != GachaTableItem.Selection.Unselected;
			});
		
		return result;
	}
	
	/// <summary>
	/// Order matters here: the spin button parts and gachaAttract must be found before LockUi,
	/// because UpdateInteractiveElements uses them. No tables exist yet, so at this point only the
	/// spin button and attract cycling are affected.
	/// </summary>
	void Awake()
	{
		GameObject objectSpinBtn = EB.Util.GetObjectExactMatch(gameObject, "ButtonSpin");
		spinBtn  = EB.Util.FindComponent<MenuButtonScript>(objectSpinBtn);
		spinBtnCollider = EB.Util.FindComponent<Collider>(objectSpinBtn);
		spinTutorialArrow = EB.Util.FindComponent<UITutorialArrow>(objectSpinBtn);
		
		GameObject objectBackBtn = EB.Util.GetObjectExactMatch(gameObject, "BackButton");
		backBtn  = EB.Util.FindComponent<ButtonScript>(objectBackBtn);

		GameObject spinner = EB.Util.GetObjectExactMatch(gameObject, "Spinner");
		gachaSpinner = EB.Util.FindComponent<GachaSpinner>(spinner);

		GameObject attractHolder = EB.Util.GetObjectExactMatch(gameObject, "GachaAttract");
		gachaAttract = EB.Util.FindComponent<GachaAttract>(attractHolder);

		statusBarUi = ScreenManager.Instance.GetPersistentScreen("StatusBar").GetComponent<StatusBarUI>();
		spinBtn.onButtonClick += OnSpinClick;
		backBtn.onButtonClick  += OnBack;
		
		LockUi(true);
		
		// hide spin button
		SetSpinButtonActive(false);
		
		GameObject bg = ScreenManager.Instance.GetPersistentScreen("BackgroundUI");
		BackgroundUI bgui = EB.Util.FindComponent<BackgroundUI>(bg);
		bgui.ShowCliff(false);
	}

	/// <summary>
	/// The fade finishes before DataReadyCheck runs, and DataReadyCheck may then re-queue itself
	/// each frame until the data arrives.
	/// </summary>
	private void Start()
	{
		ScreenManager.Instance.FadeOut(DataReadyCheck);
	}
	
	/// <summary>
	/// Restores the status bar's currency flags in case the screen is destroyed while a purchase
	/// still holds them.
	/// </summary>
	private void OnDestroy()
	{
		if (statusBarUi != null)
		{
			statusBarUi.checkSoftCurrency = true;
			statusBarUi.blockCurrencyStoreForUi = false;
		}
	}
	
	/// <summary>
	/// Input stays locked from Awake until the intro transition ends.
	/// </summary>
	private void OnTransitionInComplete()
	{
		LockUi(false);
		EB.Sequence.Component.Activate(gameObject, "GachaUI", typeof(SequenceEvent_OnScreenOpened));
	}
	
	/// <summary>
	/// Runs after the outro: it fades back in, marks the vault tutorial done if it isn't already,
	/// then closes this popup.
	/// </summary>
	private void OnTransitionOutComplete()
	{
		ScreenManager.Instance.FadeIn(() => 
			{
				if (!Profile.Instance.IsTutorialDone("vault"))
				{
					Profile.Instance.MarkTutorialDone("vault");
				}
				
				ScreenManager.Instance.ClosePopup();	
			});
	}
	
	private void OnSpinClick(GameObject go)
	{
		EB.Debug.Log("GachaUI > OnSpinClick");
		// The callback is wrapped to this component. A spin goes ahead if the timestamps match, or
		// at any time while the mp tutorial is not done. Otherwise the spin does not happen, and
		// the tables are restocked behind a blocking popup.
		GachaManager.Instance.CheckGachaTimestamp(EB.SafeAction.Wrap<bool>(this, delegate(bool timestampsMatch)
		{
			if (timestampsMatch || !Profile.Instance.IsTutorialDone("mp"))
			{
				// if the timestamps match, then we are good to proceed with the purchase
				// otherwise, we are showing the options.
				DoPurchase();
			}
			else
			{
				ScreenManager.Instance.BlockingUI("ID_UI_GACHA_RESTOCKING", "ID_UI_LOGIN_BLOCKING_DESC");
				EB.Coroutines.Run(HandleRestock());
			}
		}));
	}
	
	/// <summary>
	/// Coroutine that restocks: the old tables are destroyed and GachaManager re-initialises. The
	/// loop then waits until the manager is ready and the tuned minimum time has also passed. With
	/// a 2 second minimum and data ready after 0.5 seconds, the tables appear at 2 seconds.
	/// </summary>
	private IEnumerator HandleRestock()
	{
		// remove current tables
		RemoveTables();
		// start restocking
		GachaManager.Instance.Initialize();
		
		// wait for minWaitTime and GachaManager to be ready, assuming we want to guarantee wait time
		float minWaitTime = Tuning.Instance.Gacha_Restock_WaitTime;
		float endForcedWait = Time.realtimeSinceStartup + minWaitTime;
		
		while (!GachaManager.Instance.IsReady() || Time.realtimeSinceStartup < endForcedWait)
		{
			yield return null;
		}
		
		// build tables and start transition in
		BuildTables();
		
		// update attract images
		gachaAttract.SetData(GachaManager.Instance.GetAttractItems());
		
		// Closes the blocking popup opened in OnSpinClick; after a restock the player must press
		// spin again.
		CloseBlockingUi();
	}

	private void OnBack(GameObject go)
	{
		// The lock turns repeated taps during the outro into no-ops. Nothing unlocks it again,
		// because the screen closes afterwards.
		if (!isUiLocked)
		{
			LockUi(true);

			EB.Debug.Log("GachaUI > OnBack");
			EBUI_TransitionManager.Instance.RunOutroTransitions(gameObject, EB.SafeAction.Wrap(this, OnTransitionOutComplete));
		}
	}

	/// <summary>
	/// Polls once per frame through NextFrame until GachaManager reports ready. The tables are
	/// built before the intro starts, so they transition in with it.
	/// </summary>
	private void DataReadyCheck()
	{
		if (GachaManager.Instance.IsReady())
		{
			BuildTables();
			EBUI_TransitionManager.Instance.RunIntroTransitions(gameObject, EB.SafeAction.Wrap(this, OnTransitionInComplete));

			// update attract images
			gachaAttract.SetData(GachaManager.Instance.GetAttractItems());
		}
		else
		{
			EB.Coroutines.NextFrame(EB.SafeAction.Wrap(this, DataReadyCheck));
		}
	}
	
	/// <summary>
	/// Destroys the table objects and nulls the list, so UpdateInteractiveElements skips the tables
	/// until BuildTables runs.
	/// </summary>
	private void RemoveTables()
	{
		GameObject holder = EB.Util.GetObjectExactMatch(gameObject, "GachaTableHolder");
		if (tableItems != null)
		{
			foreach (GachaTableItem item in tableItems)
			{
				Destroy(item.gameObject);
			}
			tableItems = null;
		}
	}

	/// <summary>
	/// Creates NumGachaTables items under GachaTableHolder, one per GachaManager table index. A
	/// null table still gets an item, with zero free spins.
	/// </summary>
	private void BuildTables()
	{
		RemoveTables();
		EB.Debug.Log("GachaUI > BuildTables");
		GameObject holder = EB.Util.GetObjectExactMatch(gameObject, "GachaTableHolder");

		tableItems = new List<GachaTableItem>();
		for (int i=0; i<NumGachaTables; ++i)
		{
			GachaManager.GachaTable table = GachaManager.Instance.GetTableByIndex(i);
									
			GameObject item = NGUITools.AddChild(holder, gachaTableItemPrefab);

			Vector3 itemPos = item.transform.localPosition;
			itemPos.y += (gachaTableItemOffset * i);
			item.transform.localPosition = itemPos;
			
			item.name = gachaTableItemPrefab.name + " " + i;
			GachaTableItem gti = EB.Util.FindComponent<GachaTableItem>(item);
			gti.gachaUI = this;
			
			int spinCount = 0;
			if (table != null)
			{
				spinCount = GachaManager.GetFreeSpins((int)table.tableID);
			}
			
			gti.SetData(table, spinCount);
			
			
			// Only present, unlocked tables get a banner: index 1 gets the popular tab and index 3
			// gets the best value tab.
			if(table != null && !gti.IsLocked)
			{
				if (i == 1)
				{
					gti.SetTabData("ID_UI_CURRENCY_STORE_POPULAR1", "ID_UI_CURRENCY_STORE_POPULAR2", Color.green);
				}
				else if (i == 3)
				{
					gti.SetTabData("ID_UI_CURRENCY_STORE_BEST_VALUE1", "ID_UI_CURRENCY_STORE_BEST_VALUE2", Color.cyan);
				}
			}
			
			tableItems.Add(gti);
		}
		
		UpdateInteractiveElements();
	}

	/// <summary>
	/// Closes the top popup only if it is BlockingUI, so any other popup on top is left open.
	/// </summary>
	private void CloseBlockingUi()
	{
		EB.Collections.Stack<ScreenManager.PopupInfo> ps = ScreenManager.Instance.GetPopupStack();
		if(ps.Peek().name == "BlockingUI")
		{
			ScreenManager.Instance.ClosePopup();
		}
	}

	/// <summary>
	/// Sends the pick with the amount paid in each currency and the XP to award; DoPurchase passes
	/// a non-zero value for exactly one of softPaid, hardPaid or tokensPaid. Soft currency checks
	/// on the status bar are paused until the spin ends.
	/// </summary>
	private void RequestServerPick(int tableId, int softPaid, int hardPaid, int tokensPaid, int xpAwarded)
	{
		statusBarUi.checkSoftCurrency = false;
		// Looked up before the asynchronous call, so the spinner gets the table that was charged.
		GachaTableItem tableItem = tableItems.Find(item => (int)item.table.tableID == tableId);
		GachaManager.Instance.DoGachaPick(tableId, Tuning.Instance.Gacha_Spin_PrespinCount, softPaid, hardPaid, tokensPaid, xpAwarded, delegate(GachaManager.GachaResult result, List<GachaManager.GachaResult> prespin) 
		{
			CloseBlockingUi();
			
			// unlock for spinning no matter what
			if (result != null)
			{
				LockUi(true);
				xpRewardPending = xpAwarded;
				// spinning.
				gachaSpinner.SetSpinResult(result, prespin, tableItem, EB.SafeAction.Wrap(this, OnSpinAnimationComplete));
			}
			else
			{
				// must have been a problem; close the spinner
				statusBarUi.checkSoftCurrency = true;
				statusBarUi.blockCurrencyStoreForUi = false;
				gachaSpinner.Exit ();
			}
		});
	}
	
	/// <summary>
	/// End of a successful pick: releases the status bar flags, resets the selected table, unlocks
	/// input, shows any pending XP and raises the sequence event.
	/// </summary>
	private void OnSpinAnimationComplete()
	{
		statusBarUi.checkSoftCurrency = true;
		statusBarUi.blockCurrencyStoreForUi = false;
		
		GachaTableItem selectedItem = GetSelectedTable();
		if (selectedItem != null)
		{
			selectedItem.HandlePostSpin();
		}
		
		LockUi(false);

		if((int)xpRewardPending > 0)
		{
			SeXP.CreateAtVP(new Vector3(0.75f, 0.15f, 0f), (int)xpRewardPending);
			xpRewardPending = 0;
		}
		
		EB.Sequence.Component.Activate(gameObject, "GachaUI", typeof(SequenceEvent_OnLootinatorComplete));
	}

	private void LockUi(bool locked)
	{
		isUiLocked = locked;
		UpdateInteractiveElements();
	}
	
	/// <summary>
	/// Because of the &amp;&amp; order, GetSelectedTable is only called while unlocked, so it is
	/// never reached with a null table list during Awake. The back button is set inside the table
	/// loop, so its state changes only while tables exist.
	/// </summary>
	private void UpdateInteractiveElements()
	{
		// update table items, spin button, and back button
		if (tableItems != null)
		{
			foreach (GachaTableItem t in tableItems)
			{
				t.SetInteractive(!isUiLocked && !tutorialInputLock);
				backBtn.SetEnabled(!isUiLocked && !tutorialInputLock);
			}
		}		
		
		// update spin button
		bool showSpinButton = (!isUiLocked && (GetSelectedTable() != null) && !tutorialInputLock);
		
		SetSpinButtonActive(showSpinButton);
		
		gachaAttract.EnableCycling(!isUiLocked);
	}
	
	/// <summary>
	/// Charges according to the selected table's mode. Free: a local token is used, then the pick
	/// is sent with tokensPaid set to 1. Soft: the cost is removed locally and the pick is sent on
	/// the next frame. Hard: the local balance is checked, the wallet debits on the server, and the
	/// pick goes out only if the debit succeeds. Every failure path releases the currency store
	/// block.
	/// </summary>
	private void DoPurchase()
	{
		GachaTableItem selected = GetSelectedTable();
		if (selected == null)
		{
			return;
		}
		
		statusBarUi.blockCurrencyStoreForUi = true;
		
		// prepare selected item for spin
		selected.PrepareForSpin();

		// use currency
		string telemetry = "gachaspin_" + selected.table.tableID;
		if (selected.Selected == GachaTableItem.Selection.SelectedFree)
		{
			// uses up free spin token
			int currentFreeSpins = GachaManager.GetFreeSpins((int)selected.table.tableID);
			if (GachaManager.UseFreeSpin((int)selected.table.tableID))
			{
				// With one free spin left, newFreeSpins is 0, so the table switches to hard
				// selection and the next spin is charged. PrepareForSpin runs again to match the
				// new mode.
				int newFreeSpins = currentFreeSpins-1;
				selected.SetData(selected.table, newFreeSpins);
				
				// update as needed
				if (newFreeSpins > 0)
				{
					selected.Selected = GachaTableItem.Selection.SelectedFree;
				}
				else
				{
					selected.Selected = GachaTableItem.Selection.SelectedHard;
				}
				
				selected.PrepareForSpin();
				
				// send to server
				ScreenManager.Instance.BlockingUI("ID_UI_TRANSACTION_TITLE", "ID_UI_TRANSACTION_BODY");
				RequestServerPick((int)selected.table.tableID, 0, 0, 1, (int)selected.table.freeXp);
			}
			else
			{
				EB.Debug.LogError("GachaUI > DoPurchase > Failed to use free spin token from inventory: '{0}'", selected.table.tableID);
				statusBarUi.blockCurrencyStoreForUi = false;
				selected.HandlePostSpin();
			}
		}
		else if (selected.Selected == GachaTableItem.Selection.SelectedSoft)
		{
			int cost = (int)selected.table.softCost;
			if (Profile.Instance.RemoveSoftCurrency(cost))
			{
				// send to server
				ScreenManager.Instance.BlockingUI("ID_UI_TRANSACTION_TITLE", "ID_UI_TRANSACTION_BODY");
				EB.Coroutines.NextFrame(EB.SafeAction.Wrap(this, delegate()
				{
					RequestServerPick((int)selected.table.tableID, cost, 0, 0, (int)selected.table.softXp);
				}));
			}
			else
			{
				HandleInsufficientCurrency(CurrencyType.Soft);
			}
		}
		else if (selected.Selected == GachaTableItem.Selection.SelectedHard)
		{
			int cost = (int)selected.table.hardCost;
			if(Profile.Instance.HardCurrency >= cost)
			{
				//this currency is spent on the BE
				ScreenManager.Instance.BlockingUI("ID_UI_TRANSACTION_TITLE", "ID_UI_TRANSACTION_BODY");
				WalletListener.Instance.Debit(cost, telemetry, delegate(bool result) {
					if (result)
					{
						RequestServerPick((int)selected.table.tableID, 0, cost, 0, (int)selected.table.hardXp);
					}
					else
					{
						CloseBlockingUi();
						HandleInsufficientCurrency(CurrencyType.Hard);
					}
					});
			}
			else
			{
				HandleInsufficientCurrency(CurrencyType.Hard);
			}
		}
	}
	
	/// <summary>
	/// Releases the store block and resets the selected table, then opens the currency store set to
	/// the currency that ran short.
	/// </summary>
	private void HandleInsufficientCurrency(CurrencyType currencyType)
	{
		statusBarUi.blockCurrencyStoreForUi = false;		// release

		// call post spin on selected item
		GachaTableItem selectedItem = GetSelectedTable();
		if (selectedItem != null)
		{
			selectedItem.HandlePostSpin();
		}

		// let player know what happened and force up store
		GameObject scUi = ScreenManager.Instance.OpenPopup("StoreCurrencyUI", false, true, false, true);
		StoreCurrencyUI storeCurrency = EB.Util.FindComponent<StoreCurrencyUI>(scUi);
		storeCurrency.currencyType = currencyType;
	}

	/// <summary>
	/// The collider is toggled together with the visuals, so a hidden button cannot be clicked. The
	/// tutorial arrow is optional.
	/// </summary>
	private void SetSpinButtonActive(bool active)
	{
		spinBtn.SetEnabled(active);
		spinBtn.SetGlareActive(active);
		spinBtnCollider.enabled = active;
		
		if(spinTutorialArrow != null)
		{
			if(active)
			{
				spinTutorialArrow.ShowArrow();
			}
			else
			{
				spinTutorialArrow.HideArrow();
			}
		}
	}
}
