/*
 * Energy popup that shows the current energy and offers a refill, a limit upgrade or a jump to
 * multiplayer. Start activates one of three panels: the upgraded panel when the limit is already
 * at its upgraded maximum, the free-refill panel when the player has never refilled, and otherwise
 * the default panel with the upgrade button. Purchases go through a blocking popup and a wallet
 * debit. On success the popup closes, and a follow-up popup opens through onClosed.
 */
using System.Collections.Generic;
using UnityEngine;
using EB.Sparx;
using EB.Sequence;

public class GetMoreEnergyUI : PopupScript {
	private int _energyToAdd;
	public CharacterPrefab _mickE;
	public CacDisplay _display;
	
	public UILabel _numOfTickets;
	private SmoothMoves.BoneAnimation _smAnim;
	/// <summary>
	/// Cleared on a successful purchase so that OnClose skips the close telemetry event.
	/// </summary>
	private bool sendClose = true;
	// Use this for initialization
	void Start () 
	{	
		_display.Recipe = _mickE.ToRecipe();
		// The animation is found only after the character spawns; until then Update does nothing.
		_display.SpawnPlayer(delegate {
			_smAnim = _display.gameObject.GetComponentInChildren<SmoothMoves.BoneAnimation>();
		});
		
		_numOfTickets.text = Profile.Instance.Energy.ToString();
		
		
		GameObject activeObject = null;
		GameObject button = null;
		
		// All three panels are hidden first, so only the one chosen below ends up active.
		EB.Util.GetObjectExactMatch(gameObject,"OnIncreasedEnergy").SetActive(false);
		EB.Util.GetObjectExactMatch(gameObject,"OnEnergyDefault").SetActive(false);
		EB.Util.GetObjectExactMatch(gameObject,"OnFreeRefill").SetActive(false);
		
		if (Profile.Instance.EnergyMax == Tuning.Instance.EnergyUpgradedMax) {
			activeObject = EB.Util.GetObjectExactMatch (gameObject, "OnIncreasedEnergy");
			activeObject.SetActive (true);
			
		} else if (Profile.Instance.HasRefilledEnergyBefore == false) {
			activeObject = EB.Util.GetObjectExactMatch (gameObject, "OnFreeRefill");
			activeObject.SetActive (true);
			
			
		} else {
			activeObject = EB.Util.GetObjectExactMatch (gameObject, "OnEnergyDefault");
			activeObject.SetActive (true);
			
			button = EB.Util.GetObjectExactMatch (activeObject, "IncreaseLimitButton");
			ButtonScript increaseLimitButton = EB.Util.FindComponent<ButtonScript> (button);

			UILabel l = EB.Util.FindComponent<UILabel> (EB.Util.GetObjectExactMatch (button, "Label"));
			l.text = Tuning.Instance.EnergyUpgradeCost.ToString ();
			
			increaseLimitButton.onButtonClick += OnIncreaseLimit;
			
			UILabel l2 = EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(gameObject, "LabelEnergyLimit"));
			l2.text = EB.Localizer.Format("ID_UI_ENERGY_INCREASE_LIMIT", Tuning.Instance.EnergyUpgradedMax.ToString());
		}
		// Each panel has its own buy button. The refill price label is written only after a first
		// refill, so the free panel keeps its prefab text.
		button = EB.Util.GetObjectExactMatch(activeObject, "BuyEnergyButton");
		if (Profile.Instance.HasRefilledEnergyBefore == true) {
			UILabel l = EB.Util.FindComponent<UILabel> (EB.Util.GetObjectExactMatch (button, "Label"));
			l.text = Tuning.Instance.EnergyRefillCost.ToString ();
		}
		
		ButtonScript buyEnergyButton = EB.Util.FindComponent<ButtonScript>(button);
		buyEnergyButton.onButtonClick += OnBuy;
		
		GameObject multiplayerButton = EB.Util.GetObjectExactMatch(gameObject, "MultiplayerButton");
		multiplayerButton.SetActive(true);
		multiplayerButton.GetComponent<ButtonScript>().onButtonClick += OnMultiplayer;
		
		// Paired with the call in OnClose, toggling single player input for the popup's lifetime.
		SinglePlayerUI.UserInputToggle();
		base.OnStart();
	}
	
	private	void OnBuy(GameObject caller)
	{
		OpenBlockingUI();
		// The first refill is free: the cost stays 0 until HasRefilledEnergyBefore is set.
		int cost = Profile.Instance.HasRefilledEnergyBefore ? Tuning.Instance.EnergyRefillCost : 0;
		WalletListener.Instance.Debit(cost, "Refill Energy", EB.SafeAction.Wrap<bool>(this,delegate(bool result) {
			
			if (result == true) {
				sendClose = false;
				Telemetry.Event ("energy_screen/refill", 1, null);
				Profile.Instance.FullyRestoreEnergy ();
				// Subscribing before OnClose lets EnergyFullUI open once this popup has closed.
				onClosed += this.HandleonRefill;
				OnClose ();
				// Checked after energy is restored; the flag is set and saved only on the first
				// refill.
				if (Profile.Instance.HasRefilledEnergyBefore == false) {
					//first free refill, set refilled before to true
					Profile.Instance.HasRefilledEnergyBefore = true;
					Profile.Instance.Save ();
				}
			} else {
				Telemetry.Event("energy_screen/refill_insufficent", 1, null);
				InsufficientCurrency(CurrencyType.Hard, Tuning.Instance.EnergyRefillCost);
			}
		}));
	}
	
	private void OnMultiplayer(GameObject caller)
	{
		// Queues the home and matchmaking screens. It then either ends and leaves the running game
		// or, when there is no game, adds the background screen and returns to the frontend.
		List<string> nextStack = new List<string>();
		nextStack.Add("HomeUI");
		nextStack.Add("MatchmakingGameModeSelectUI");
		Setup.Instance.nextScreenStack = nextStack;
		EB.Sparx.Game game = Hub.Instance.GameManager.Game;
		Telemetry.Event("energy_screen/mutiplayer", 1, null);
		if(game != null)
		{
			game.End();
			Hub.Instance.GameManager.LeaveGame();
		}
		else
		{
			ScreenManager.Instance.AddPersistentScreen("BackgroundUI");
			Setup.Instance.ReturnToFrontendScreen();
		}
	}
	
	void HandleonRefill (PopupScript ps)
	{
		ScreenManager.Instance.OpenPopup("EnergyFullUI", true, true, false, true);
	}
	
	private void OnIncreaseLimit(GameObject caller)
	{
		OpenBlockingUI();
		WalletListener.Instance.Debit(Tuning.Instance.EnergyUpgradeCost, "Increase Energy Limit", EB.SafeAction.Wrap<bool>(this,delegate(bool result) {
			
			if (result == true) {
				
				sendClose = false;
				Telemetry.Event("energy_screen/increase_limit", 1, null);
				Profile.Instance.EnergyMax = Tuning.Instance.EnergyUpgradedMax;
				Profile.Instance.FullyRestoreEnergy ();
				onClosed += this.HandleonIncreased;
				OnClose();
				
				} else {
				
				Telemetry.Event("energy_screen/increase_limit_insufficent", 1, null);
				InsufficientCurrency(CurrencyType.Hard, Tuning.Instance.EnergyUpgradeCost);
			
				}
		}));
	}
	
	void HandleonIncreased (PopupScript ps)
	{
		ScreenManager.Instance.OpenPopup("EnergyLimitIncreaseUI", true, true, false, true);
	}
	
	private void InsufficientCurrency(CurrencyType currencyType, int cost)
	{
		// The blocking popup is closed before the insufficient-currency popup opens with the
		// currency type and cost.
		ScreenManager.Instance.ClosePopup("BlockingUI");
		GameObject insufficientCurrency = ScreenManager.Instance.OpenPopup("CurrencyInsufficientUI", true, true, false, true);
		if (insufficientCurrency != null)
		{
			CurrencyInsufficientUI currencyInsufficient = EB.Util.FindComponent<CurrencyInsufficientUI>(insufficientCurrency);
			currencyInsufficient.SetInfo(currencyType,cost);
		}
	}
	
	private void OpenBlockingUI()
	{
		BlockingUI blockingUI = ScreenManager.Instance.OpenPopup("BlockingUI", true, true, false, true).GetComponent<BlockingUI>();
		blockingUI.SetText("ID_UI_TRANSACTION_TITLE", "ID_UI_TRANSACTION_BODY");
	}
	
	protected override void OnClose ()
	{	
		SinglePlayerUI.UserInputToggle();
		if (sendClose == true) {
			Telemetry.Event("energy_screen/close", 1, null);
		}
		ScreenManager.Instance.ClosePopup("BlockingUI");
		base.OnClose ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Restarts the idle animation whenever it stops, which keeps it looping.
		if (_smAnim != null && !_smAnim.IsPlaying("bot_idle_mick-E"))
			_smAnim.Play("bot_idle_mick-E");
	}
}
