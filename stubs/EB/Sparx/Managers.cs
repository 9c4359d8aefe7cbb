// Stand-in for EB.Sparx's managers: sign-in, save/load, inventory and games, backed by the game server stand-in.
using System.Collections;
using System.Collections.Generic;

namespace EB.Sparx
{
	public enum LoginState { Offline, LoggingIn, Online }

	public class Id
	{
		public static readonly Id Offline = new Id("offline");
		public readonly string Value;
		public Id(string value) { Value = value; }
		public override string ToString() { return Value; }
	}

	public class User
	{
		public readonly Id Id;
		public string Email { get; internal set; }
		public bool HasEmail { get { return !string.IsNullOrEmpty(Email); } }
		public User(Id id) { Id = id; }
	}

	public interface ISaveLoadInterface
	{
		IEnumerator Save(Id userId, Hashtable data);
		IEnumerator Load(Id userId, Hashtable data);
		IEnumerator PostLoad(Id userId);
		string Key { get; }
		bool PostLoadSaveRequired { get; }
	}

	public class LoginManager
	{
		User _guest;
		public LoginState LoginState { get; private set; }
		public User LocalUser { get; private set; }

		public void Login(bool showUI)
		{
			if (LoginState != LoginState.Offline) return;
			LoginState = LoginState.LoggingIn;
			Coroutines.NextFrame(() =>
			{
				LocalUser = _guest = _guest ?? new User(new Id("guest"));
				LoginState = LoginState.Online;
				Hub.Instance.SaveLoadManager.LoadAll();
			});
		}

		public void Upgrade()
		{
			if (LocalUser != null && !LocalUser.HasEmail) LocalUser.Email = LocalUser.Id + "@example.com";
		}

		public void Logout()
		{
			Hub.Instance.GameManager.LeaveGame();
			LocalUser = null;
			LoginState = LoginState.Offline;
			Hub.Instance.SaveLoadManager.LoadAll();
		}
	}

	public class SaveLoadManager
	{
		readonly List<ISaveLoadInterface> _registered = new List<ISaveLoadInterface>();
		bool _loaded;

		static Id UserId
		{
			get
			{
				var user = Hub.Instance.LoginManager.LocalUser;
				return user != null ? user.Id : Id.Offline;
			}
		}

		static void Drain(IEnumerator e)
		{
			while (e != null && e.MoveNext()) Drain(e.Current as IEnumerator);
		}

		public void Register(ISaveLoadInterface s)
		{
			if (!_registered.Contains(s)) _registered.Add(s);
			if (_loaded) Load(s);
		}

		internal void LoadAll()
		{
			_loaded = true;
			foreach (var s in _registered.ToArray()) Load(s);
		}

		void Load(ISaveLoadInterface s)
		{
			Hashtable saved;
			GameServer.Instance.Saves.TryGetValue(UserId + "/" + s.Key, out saved);
			Drain(s.Load(UserId, (Hashtable)GameServer.Copy(saved) ?? new Hashtable()));
			Drain(s.PostLoad(UserId));
			if (s.PostLoadSaveRequired) Save(s);
		}

		public UnityEngine.Coroutine Save(ISaveLoadInterface s)
		{
			var data = new Hashtable();
			Drain(s.Save(UserId, data));
			GameServer.Instance.Saves[UserId + "/" + s.Key] = (Hashtable)GameServer.Copy(data);
			return Coroutines.Run(Drain());
		}

		static IEnumerator Drain()
		{
			yield return null;
		}
	}

	public class InventoryManager
	{
		Dictionary<string, int> _items;
		public bool IsOverriden { get { return GameServer.Instance.InventoryOverriden; } }
		public bool EverythingFree { get { return GameServer.Instance.EverythingFree; } }

		public void Sync()
		{
			_items = new Dictionary<string, int>(GameServer.Instance.Inventory);
		}

		public int GetCount(string id)
		{
			if (_items == null) Sync();
			int n;
			return _items.TryGetValue(id, out n) ? n : 0;
		}

		public void AddItem(string id, int count)
		{
			GameServer.Instance.Grant(id, count);
			Sync();
		}

		public bool UseItem(string id, int count)
		{
			if (count < 0 || GetCount(id) < count) return false;
			GameServer.Instance.Inventory[id] = GameServer.Instance.GetCount(id) - count;
			Sync();
			return true;
		}

		public bool IsEmpty()
		{
			if (_items == null) Sync();
			foreach (var n in _items.Values)
			{
				if (n > 0) return false;
			}
			return true;
		}
	}

	public class Game
	{
		public readonly string Name;
		public readonly GameManager.CreateGameParams Params;
		public readonly List<User> Players = new List<User>();
		public bool Ended { get; private set; }

		public Game(string name, GameManager.CreateGameParams p)
		{
			Name = name;
			Params = p;
		}

		public void End()
		{
			Ended = true;
			GameServer.Instance.Games.Remove(Name);
		}
	}

	public class GameManager
	{
		public class CreateGameParams
		{
			public int MaxPlayers;
			public Hashtable PlayerAttributes;
			public Hashtable Attributes;
		}

		User _me;
		public Game Game { get; private set; }

		public void CreateOrJoinPrivateGame(string name, CreateGameParams p)
		{
			LeaveGame();
			Game game;
			var games = GameServer.Instance.Games;
			if (!games.TryGetValue(name, out game) || game.Players.Count >= game.Params.MaxPlayers)
			{
				games[name] = game = new Game(name, p);
			}
			game.Players.Add(_me = Hub.Instance.LoginManager.LocalUser ?? new User(Id.Offline));
			Game = game;
		}

		public void LeaveGame()
		{
			if (Game != null) Game.Players.Remove(_me);
			Game = null;
		}
	}
}
