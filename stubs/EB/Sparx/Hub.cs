// Stand-in for EB.Sparx.Hub: the client's entry point to the game server, sign-in, saves, inventory and games.
using UnityEngine;

namespace EB.Sparx
{
	public enum HubState { Offline, Connecting, Online }

	public class Hub : MonoBehaviour
	{
		static Hub _instance;

		public static Hub Instance
		{
			get
			{
				if (_instance == null) _instance = new GameObject("Hub").AddComponent<Hub>();
				return _instance;
			}
		}

		public readonly GameServer Server = new GameServer();
		public ApiEndPoint ApiEndPoint { get; private set; }
		public LoginManager LoginManager { get; private set; }
		public SaveLoadManager SaveLoadManager { get; private set; }
		public InventoryManager InventoryManager { get; private set; }
		public GameManager GameManager { get; private set; }

		public Hub()
		{
			ApiEndPoint = new ApiEndPoint();
			LoginManager = new LoginManager();
			SaveLoadManager = new SaveLoadManager();
			InventoryManager = new InventoryManager();
			GameManager = new GameManager();
		}

		public HubState State
		{
			get
			{
				switch (LoginManager.LoginState)
				{
					case LoginState.Online: return HubState.Online;
					case LoginState.LoggingIn: return HubState.Connecting;
					default: return HubState.Offline;
				}
			}
		}

		void Awake()
		{
			if (_instance == null) _instance = this;
		}
	}
}
