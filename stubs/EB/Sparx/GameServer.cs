// Stand-in for the game server: answers EB.Sparx requests in process; its state starts from GameServer.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace EB.Sparx
{
	public class GameServer
	{
		public static GameServer Instance { get { return Hub.Instance.Server; } }

		public string Timestamp;
		public int SoftBalance, HardBalance;
		public bool InventoryOverriden, EverythingFree;
		public readonly Dictionary<string, int> Inventory = new Dictionary<string, int>();
		public readonly Dictionary<string, Hashtable> Saves = new Dictionary<string, Hashtable>();
		public readonly Dictionary<string, Game> Games = new Dictionary<string, Game>();
		public readonly ArrayList Tables;
		readonly ArrayList _attract;
		readonly HashSet<string> _nonces = new HashSet<string>();
		readonly Random _random = new Random(0);
		readonly int _restockPeriod;
		float _restockAt;

		public GameServer()
		{
			var data = (Hashtable)Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "EB", "Sparx", "GameServer.json")));
			Timestamp = Dot.String("timestamp", data, "");
			_restockPeriod = Dot.Integer("restockPeriod", data, 0);
			_restockAt = UnityEngine.Time.realtimeSinceStartup + _restockPeriod;
			var wallet = Dot.Object("wallet", data, null);
			SetBalance(Dot.Integer("soft", wallet, 0), Dot.Integer("hard", wallet, 0));
			foreach (DictionaryEntry e in Dot.Object("inventory", data, new Hashtable())) Inventory[(string)e.Key] = Convert.ToInt32(e.Value);
			InventoryOverriden = Dot.Bool("inventoryOverriden", data, false);
			EverythingFree = Dot.Bool("everythingFree", data, false);
			foreach (DictionaryEntry e in Dot.Object("saves", data, new Hashtable())) Saves[(string)e.Key] = (Hashtable)e.Value;
			Tables = Dot.Array("tables", data, new ArrayList());
			_attract = Dot.Array("attract", data, new ArrayList());
		}

		public void SetBalance(int soft, int hard) { SoftBalance = soft; HardBalance = hard; }

		public int GetCount(string id)
		{
			int n;
			return Inventory.TryGetValue(id, out n) ? n : 0;
		}

		public void Grant(string type, int quantity)
		{
			if (type == "sc") SoftBalance += quantity;
			else Inventory[type] = GetCount(type) + quantity;
		}

		public Response Handle(Request request)
		{
			try
			{
				return new Response(Copy(Answer(request)), null);
			}
			catch (InvalidOperationException e)
			{
				return new Response(null, e.Message);
			}
		}

		object Answer(Request r)
		{
			switch (r.method + " " + r.url)
			{
				case "GET /gacha/getTables":
					var tables = new ArrayList();
					foreach (Hashtable t in Tables)
					{
						var copy = (Hashtable)t.Clone();
						copy.Remove("rewards");
						tables.Add(copy);
					}
					return tables;
				case "GET /gacha/getAttract":
					return _attract;
				case "GET /gacha/getTimestamp":
					for (; _restockPeriod > 0 && UnityEngine.Time.realtimeSinceStartup >= _restockAt; _restockAt += _restockPeriod)
					{
						Timestamp = ((int)_restockAt).ToString();
					}
					return new Hashtable { { "timestamp", Timestamp } };
				case "GET /gacha/getRandomPickSelection":
					var table = Table(r);
					var picks = new ArrayList();
					for (int i = Dot.Integer("pickCount", r.data, 0); i > 0; --i) picks.Add(Pick(table));
					return picks;
				case "POST /gacha/pick":
				case "POST /gacha/tutorialPick":
					var picked = Table(r);
					var nonce = Dot.String("nonce", r.data, "");
					if (nonce.Length == 0 || !_nonces.Add(nonce)) throw new InvalidOperationException("repeated or missing nonce");
					int soft = Dot.Integer("softPaid", r.data, 0);
					if (soft > SoftBalance) throw new InvalidOperationException("not enough soft currency");
					SoftBalance -= Math.Max(soft, 0);
					var reward = r.url == "/gacha/tutorialPick" ? Reward((Hashtable)Dot.Array("rewards", picked, null)[0]) : Pick(picked);
					Grant((string)reward["type"], Convert.ToInt32(reward["quantity"]));
					return reward;
				case "POST /wallet/debit":
					int cost = Dot.Integer("cost", r.data, -1);
					if (cost < 0 || cost > HardBalance) throw new InvalidOperationException("not enough hard currency");
					HardBalance -= cost;
					return new Hashtable { { "hard", HardBalance } };
				case "POST /parts/buy":
				case "POST /parts/upgrade":
					var part = Dot.String("part", r.data, "");
					bool buy = r.url == "/parts/buy";
					if (part.Length == 0 || GetCount(part) > 0 == buy) throw new InvalidOperationException(buy ? "part already owned" : "part not owned");
					int paid = Dot.Integer("softPaid", r.data, 0);
					if (paid < 0 || paid > SoftBalance) throw new InvalidOperationException("not enough soft currency");
					SoftBalance -= paid;
					var item = buy ? part : part + "_upgrade";
					Grant(item, 1);
					return new Hashtable { { "type", item }, { "quantity", GetCount(item) } };
			}
			throw new InvalidOperationException("unknown request " + r.method + " " + r.url);
		}

		Hashtable Table(Request r)
		{
			int id = Dot.Integer("gachaTableID", r.data, -1);
			foreach (Hashtable t in Tables)
			{
				if (Dot.Integer("tableID", t, -2) == id) return t;
			}
			throw new InvalidOperationException("no gacha table " + id);
		}

		Hashtable Pick(Hashtable table)
		{
			var rewards = Dot.Array("rewards", table, new ArrayList());
			int total = 0;
			foreach (Hashtable w in rewards) total += Dot.Integer("weight", w, 1);
			int roll = _random.Next(total);
			foreach (Hashtable w in rewards)
			{
				roll -= Dot.Integer("weight", w, 1);
				if (roll < 0) return Reward(w);
			}
			throw new InvalidOperationException("gacha table has no rewards");
		}

		static Hashtable Reward(Hashtable w)
		{
			return new Hashtable { { "type", w["type"] }, { "quantity", Dot.Integer("quantity", w, 1) } };
		}

		public static object Copy(object value)
		{
			return value == null ? null : Parse(JsonSerializer.Serialize(value));
		}

		public static object Parse(string json)
		{
			using (var doc = JsonDocument.Parse(json)) return FromJson(doc.RootElement);
		}

		static object FromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var h = new Hashtable();
					foreach (var p in e.EnumerateObject()) h[p.Name] = FromJson(p.Value);
					return h;
				case JsonValueKind.Array:
					var a = new ArrayList();
					foreach (var v in e.EnumerateArray()) a.Add(FromJson(v));
					return a;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			return null;
		}
	}
}
