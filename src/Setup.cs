/*
 * Bootstrap component that adds the core managers to its own object on Awake, creates the
 * persistent status bar and background screens, and starts login. Update initializes the gacha
 * manager once the hub first reports Online, and returns to the frontend when a running game ends.
 */
using System.Collections.Generic;
using EB.Sparx;
using UnityEngine;

public class Setup : MonoBehaviour
{
	public static Setup Instance { get; private set; }

	public bool _gameStarted;
	public List<string> nextScreenStack = new List<string>();

	Game _game;

	void Awake()
	{
		Instance = this;
		gameObject.AddComponent<Hub>();
		gameObject.AddComponent<Tuning>();
		gameObject.AddComponent<Profile>();
		gameObject.AddComponent<ScreenManager>();
		gameObject.AddComponent<EBUI_TransitionManager>();
		gameObject.AddComponent<WalletListener>();
		gameObject.AddComponent<GachaManager>();
		gameObject.AddComponent<VaultTimer>();
		gameObject.AddComponent<UnlocksManager>();
		gameObject.AddComponent<TexturePoolManager>();
		gameObject.AddComponent<CharacterManager>();
		gameObject.AddComponent<PartManager>();
		gameObject.AddComponent<EBGamepadDevice>();
		gameObject.AddComponent<VelbetraGamepad>();
		gameObject.AddComponent<GarbageCollector>();
		gameObject.AddComponent<EmoteManager>();
		// ScreenManager must already be added here, because its Awake sets the Instance these
		// calls use.
		ScreenManager.Instance.AddPersistentScreen("StatusBar");
		ScreenManager.Instance.AddPersistentScreen("BackgroundUI");
	}

	void Start()
	{
		Login(false);
	}

	void Update()
	{
		if (!_gameStarted && Hub.Instance.State == HubState.Online)
		{
			_gameStarted = true;
			GachaManager.Instance.Initialize();
		}
		// _game holds last frame's game, so this catches the change from a running game to none.
		if (_game != null && Hub.Instance.GameManager.Game == null)
		{
			ReturnToFrontendScreen();
		}
		_game = Hub.Instance.GameManager.Game;
	}

	public void Login(bool showUI)
	{
		Hub.Instance.LoginManager.Login(showUI);
	}

	public void ReturnToFrontendScreen()
	{
		while (ScreenManager.Instance.PopupOpen)
		{
			ScreenManager.Instance.ClosePopup();
		}
		// Queued screens are used once; with none queued the home screen opens. Each one opens as
		// a full stack entry, in list order.
		List<string> screens = nextScreenStack.Count > 0 ? nextScreenStack : new List<string> { "HomeUI" };
		nextScreenStack = new List<string>();
		foreach (string screen in screens)
		{
			ScreenManager.Instance.OpenPopup(screen, false, false, false, true);
		}
	}
}
