using System.Collections;
using EB.Sequence;
using EB.Sequence.Runtime;
using SmoothMoves;
using UnityEngine;
using Xunit;

public class SequenceTests : HostTest
{
	class Hits : Action
	{
		public int n;

		[Entry]
		public void Hit()
		{
			n++;
		}
	}

	Sequence seq;
	GameObject level;

	void Start(string name = "challenge_1")
	{
		StartGame();
		level = new GameObject("Level");
		level.AddComponent<LevelData>();
		level.AddComponent<Scoring>();
		level.AddComponent<ReplicationView>();
		level.AddComponent<CrateManager>();
		level.AddComponent<ChallengeManager>();
		level.AddComponent<StoryManager>();
		level.AddComponent<ChampionshipData>();
		new GameObject("SpawnA").transform.parent = level.transform;
		level.transform.Find("SpawnA").position = new Vector3(5, 1, 0);
		seq = new Sequence(name);
		new GameObject("Sequences").AddComponent<EB.Sequence.Component>().Sequences.Add(seq);
		Host.Errors.Clear();
	}

	T Add<T>(T node) where T : Node
	{
		return seq.Add(node);
	}

	Hits On(Node from, string trigger)
	{
		Hits hits = Add(new Hits());
		seq.Link(from, trigger, hits, "Hit");
		return hits;
	}

	Variable Var(object value = null)
	{
		Variable v = Add(new Variable());
		v.Value = value;
		return v;
	}

	static void Fire<T>(object target = null)
	{
		EB.Sequence.Component.Activate(null, target, typeof(T));
	}

	static void Attr(GameAttributes.AttributeType type, object value)
	{
		GameAttributes.Current[type.ToString()] = (int)value;
	}

	[Fact]
	public void PlayerActions_AnimateSelectWeaponSpawnAIAndCrate()
	{
		Start();
		Player local = new GameObject("Local").AddComponent<Player>();
		new GameObject("Bot").AddComponent<BoneAnimation>().transform.parent = local.transform;
		LevelData.Instance.playerObject = local.gameObject;
		LevelData.Instance.aiPrefabs = new GameObject[] { new GameObject("AI").AddComponent<Player>().gameObject };
		string weapon = InventoryDB.GetCategoryList(InventoryItem.Category.Weapon)[1].name;
		GameObject cratePrefab = new GameObject("Crate");

		var anim = Add(new SequenceAction_PlayerPlayAnim { animName = "bot_taunt" });
		var select = Add(new SequenceAction_SelectPlayerWeapon { weaponName = weapon });
		var ai = Add(new SequenceAction_SpawnAI { spawnPoint = "SpawnA", tutorialId = "tut_ai", tutorialArrowOffset = Vector3.up, _healthPercent = 40f });
		var crate = Add(new SequenceAction_SpawnCrate { cratePrefab = cratePrefab, crateType = 1, spawnPoint = "SpawnA", tutorialId = "tut_crate" });
		var start = Add(new SequenceEvent_OnPurchaseComplete());
		seq.Link(start, "Out", anim, "Process");
		seq.Link(anim, "Finished", select, "Process");
		seq.Link(select, "Finished", ai, "Spawn");
		seq.Link(ai, "Finished", crate, "Spawn");
		Hits done = On(crate, "Finished");

		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.True(local.GetComponentInChildren<BoneAnimation>().IsPlaying("bot_taunt"));
		Assert.Equal(1, local.weaponIndex);
		Player spawned = LevelData.Instance.GetPlayer(1u);
		Assert.Equal(new Vector3(5, 1, 0), spawned.transform.position);
		Assert.Equal(40f, spawned.HealthPercent);
		Assert.True(LevelData.Instance.PlayerIsAI(1u));
		Assert.False(LevelData.Instance.PlayerIsAI(local.id));
		Assert.Equal(new Vector3(5, 2, 0), spawned.GetComponentInChildren<UITutorialArrow>().transform.position);
		Crate c = (Crate)Object.FindObjectsOfType(typeof(Crate))[0];
		Assert.Equal("tut_crate", c.tutorialId);
		Assert.Equal((Crate.Type)1, c.type);
		Assert.Equal(new Vector3(5, 1, 0), c.transform.position);
		Assert.Equal(1, done.n);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RpcActions_ReachTheScoringReceiverWithArgsInOrder()
	{
		Start();
		var rpc = Add(new SequenceAction_RPC { name = "SetScoringMode" });
		seq.LinkVariable(rpc, "Args", Var(3));
		var set = Add(new SequenceAction_SetScoringMode { Mode = 5 });
		seq.Link(Add(new SequenceEvent_SuddenDeathGameEnd()), "Out", rpc, "Call");
		seq.Link(Add(new SequenceEvent_TeamCheckFailed()), "Out", set, "Set");
		Hits complete = On(rpc, "Complete");

		Fire<SequenceEvent_SuddenDeathGameEnd>();
		Assert.Equal((Scoring.ScoringMode)3, Scoring.Instance.scoringMode);
		Assert.Equal(1, complete.n);

		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal((Scoring.ScoringMode)5, Scoring.Instance.scoringMode);

		rpc.Mode = (int)RPCMode.Others;
		Fire<SequenceEvent_SuddenDeathGameEnd>();
		Assert.Equal((Scoring.ScoringMode)5, Scoring.Instance.scoringMode);
	}

	[Fact]
	public void PlayOutroStory_FinishesOnceTheStoryStops()
	{
		Start();
		var outro = Add(new sequenceAction_PlayOutroStory());
		seq.Link(Add(new SequenceEvent_OnLootinatorComplete()), "Out", outro, "Start");
		Hits finished = On(outro, "Finished");

		Fire<SequenceEvent_OnLootinatorComplete>();
		Host.Step(3);
		Assert.True(StoryManager.Instance.isStoryPlaying);
		Assert.Equal(0, finished.n);

		Host.Wait(StoryManager.Instance.outroDuration + 0.1f);
		Assert.False(StoryManager.Instance.isStoryPlaying);
		Assert.Equal(1, finished.n);
		Host.Step(3);
		Assert.Equal(1, finished.n);
	}

	[Fact]
	public void SignalChallengeComplete_CompletesTheSequenceNamedChallengeAndKillsIt()
	{
		Start("challenge_7");
		var signal = Add(new SequenceAction_SignalChallengeComplete());
		seq.Link(Add(new SequenceEvent_OnLootinatorComplete()), "Out", signal, "Signal");
		Hits after = On(Add(new SequenceEvent_OnLootinatorComplete()), "Out");

		Fire<SequenceEvent_OnLootinatorComplete>();
		Fire<SequenceEvent_OnLootinatorComplete>();

		Assert.Equal(new[] { "challenge_7" }, ChallengeManager.Instance.completed);
		Assert.True(seq.Killed);
		Assert.Equal(0, after.n);
	}

	[Fact]
	public void RunScreenTutorial_ShowsTheNamedPopupsTutorial()
	{
		Start();
		ScreenManager.Instance.OpenPopup("UpgradeUI", false, false, false, false);
		Host.Step(2);
		var run = Add(new SequenceAction_RunScreenTutorial { screenName = "UpgradeUI" });
		seq.Link(Add(new SequenceEvent_OnPurchaseComplete()), "Out", run, "Process");
		Hits finished = On(run, "Finished");

		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.True(ScreenManager.Instance.FindPopup("UpgradeUI").transform.Find("UpgradeButton/TutorialArrow/Arrow").gameObject.activeSelf);
		Assert.Equal(1, finished.n);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Gate_PassesWhileOpen_CloseImmediatePassesOncePerOpen()
	{
		Start();
		var gate = Add(new SequenceCondition_Gate { StartOpen = true });
		var once = Add(new SequenceCondition_Gate { CloseImmediate = true });
		foreach (var g in new[] { gate, once })
		{
			seq.Link(Add(new SequenceEvent_OnPurchaseComplete()), "Out", g, "Open");
			seq.Link(Add(new SequenceEvent_SuddenDeathGameEnd()), "Out", g, "Close");
			seq.Link(Add(new SequenceEvent_TeamCheckFailed()), "Out", g);
		}
		Hits passed = On(gate, "Out"), passedOnce = On(once, "Out");

		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(2, passed.n);
		Assert.Equal(0, passedOnce.n);

		Fire<SequenceEvent_OnPurchaseComplete>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(4, passed.n);
		Assert.Equal(1, passedOnce.n);

		Fire<SequenceEvent_SuddenDeathGameEnd>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(4, passed.n);
	}

	[Fact]
	public void IsHuman_BranchesOnAI_AndAnUnsetIdFiresNeither()
	{
		Start();
		LevelData.Instance.aiPlayers.Add(new GameObject("AI").AddComponent<Player>());
		LevelData.Instance.aiPlayers[0].id = 2;
		var died = Add(new SequenceEvent_PlayerDied());
		var isHuman = Add(new SequenceCondition_IsHuman());
		var unset = Add(new SequenceCondition_IsHuman());
		seq.LinkVariable(died, "PlayerId", Var());
		seq.LinkVariable(isHuman, "PlayerId", died.PlayerId);
		seq.Link(died, "Out", isHuman);
		seq.Link(died, "Out", unset);
		Hits human = On(isHuman, "Human"), ai = On(isHuman, "AI"), neither = On(unset, "Human");
		seq.Link(unset, "AI", neither, "Hit");

		Fire<SequenceEvent_PlayerDied>(2u);
		Assert.Equal(new[] { 1, 0 }, new[] { ai.n, human.n });
		Fire<SequenceEvent_PlayerDied>(0u);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { ai.n, human.n, neither.n });
	}

	[Fact]
	public void ModeAndChampionship_TakeTheirBranch_FromTheGamesAttributesElseTheLocalOnes()
	{
		Start();
		var mode = Add(new SequenceCondition_Mode());
		var champ = Add(new SequenceCondition_ChampionshipMode());
		var ev = Add(new SequenceEvent_TeamCheckFailed());
		seq.Link(ev, "Out", mode);
		seq.Link(ev, "Out", champ, "Check");
		Hits sp = On(mode, "SP"), mp = On(mode, "MP"), isChamp = On(champ, "isChamp"), isNot = On(champ, "isNot");

		Fire<SequenceEvent_TeamCheckFailed>();
		Attr(GameAttributes.AttributeType.Mode, GameAttributes.ModeType.kCampaign);
		Attr(GameAttributes.AttributeType.Championship, GameAttributes.ChampionshipType.kOn);
		var games = EB.Sparx.Hub.Instance.GameManager;
		games.CreateOrJoinPrivateGame("local", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 2 });
		Fire<SequenceEvent_TeamCheckFailed>();
		games.CreateOrJoinPrivateGame("sp", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 2, Attributes = new Hashtable { { "Mode", 0 } } });
		Fire<SequenceEvent_TeamCheckFailed>();

		Assert.Equal(new[] { 2, 1, 1, 2 }, new[] { sp.n, mp.n, isChamp.n, isNot.n });
	}

	[Fact]
	public void CheckScore_FiresOnceWhenAnyTeamReachesTheThreshold()
	{
		Start();
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.TeamDeathMatch);
		var check = Add(new SequenceCondition_CheckScore());
		seq.LinkVariable(check, "Threshold", Var(10f));
		seq.Link(Add(new SequenceEvent_PlayerScored()), "Out", check);
		Hits met = On(check, "ThresholdMet");

		Scoring.Instance.teamScores = new[] { 4f, 9f };
		Fire<SequenceEvent_PlayerScored>(1u);
		Assert.Equal(0, met.n);
		Scoring.Instance.teamScores = new[] { 4f, 10f };
		Fire<SequenceEvent_PlayerScored>(2u);
		Assert.Equal(1, met.n);
	}

	[Fact]
	public void CheckInventory_EmptyOnlyWhenOverriddenAndNotFree()
	{
		Start();
		var check = Add(new SequenceCondition_CheckInventory());
		seq.Link(Add(new SequenceEvent_TeamCheckFailed()), "Out", check);
		Hits empty = On(check, "Empty");
		var inventory = EB.Sparx.Hub.Instance.InventoryManager;
		EB.Sparx.GameServer.Instance.Inventory.Clear();
		inventory.Sync();

		Fire<SequenceEvent_TeamCheckFailed>();
		inventory.IsOverriden = true;
		inventory.EverythingFree = true;
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(0, empty.n);

		inventory.EverythingFree = false;
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(1, empty.n);

		inventory.AddItem("boost_1", 1);
		Fire<SequenceEvent_TeamCheckFailed>();
		Assert.Equal(1, empty.n);
	}

	[Fact]
	public void TutorialComplete_ReadsTheProfile_AndAnEmptyNameLogsAnError()
	{
		Start();
		Profile.Instance.MarkTutorialDone("tut_done");
		var ev = Add(new SequenceEvent_TeamCheckFailed());
		var hits = new System.Collections.Generic.List<Hits>();
		foreach (string name in new[] { "tut_done", "tut_new", "" })
		{
			var check = Add(new SequenceCondition_TutorialComplete { tutorialName = name });
			seq.Link(ev, "Out", check);
			hits.Add(On(check, "Yes"));
			hits.Add(On(check, "No"));
		}

		Fire<SequenceEvent_TeamCheckFailed>();

		Assert.Equal(new[] { 1, 0, 0, 1, 0, 0 }, hits.ConvertAll(h => h.n));
		Assert.Single(Host.Errors);
	}

	[Fact]
	public void PlayerEvents_WriteTheirOutputs_AndFiltersMustMatch()
	{
		Start();
		Player local = new GameObject("Local").AddComponent<Player>();
		PlayerControlByGUI control = local.gameObject.AddComponent<PlayerControlByGUI>();
		local.id = 3;
		local.HealthPercent = 25f;
		LevelData.Instance.playerObject = local.gameObject;
		var turn = Add(new SequenceEvent_BeginTurn());
		var noEnd = Add(new SequenceEvent_PlayerFiredNoEndTurn());
		var scored = Add(new SequenceEvent_PlayerScored());
		var damage = Add(new SequenceEvent_DamageTaken());
		var fired = Add(new SequenceEvent_PlayerFired());
		var left = Add(new SequenceEvent_PlayerLeft());
		seq.LinkVariable(turn, "TriggeringPlayerId", Var());
		seq.LinkVariable(noEnd, "PlayerId", Var());
		seq.LinkVariable(scored, "PlayerId", Var());
		seq.LinkVariable(damage, "PlayerId", Var());
		seq.LinkVariable(damage, "PlayerHealthPercent", Var());
		seq.LinkVariable(fired, "PlayerId", Var());
		seq.LinkVariable(fired, "Filter", Var(3));
		seq.LinkVariable(left, "Filter", Var(3f));
		Hits firedHits = On(fired, "Out"), leftHits = On(left, "Out"), damageHits = On(damage, "Out");

		Fire<SequenceEvent_BeginTurn>(1u);
		Fire<SequenceEvent_PlayerFiredNoEndTurn>(2u);
		Fire<SequenceEvent_PlayerScored>(4u);
		Fire<SequenceEvent_DamageTaken>(3u);
		Fire<SequenceEvent_DamageTaken>();
		Fire<SequenceEvent_PlayerFired>(5u);
		Fire<SequenceEvent_PlayerLeft>(5u);
		Assert.Equal(new object[] { 1u, 2u, 4u, 3u, 25f, null }, new[] { turn.TriggeringPlayerId.Value, noEnd.PlayerId.Value,
			scored.PlayerId.Value, damage.PlayerId.Value, damage.PlayerHealthPercent.Value, fired.PlayerId.Value });
		Assert.Equal(new[] { 0, 0, 2 }, new[] { firedHits.n, leftHits.n, damageHits.n });

		control.InputStartAim();
		control.InputEndAim();
		Fire<SequenceEvent_PlayerLeft>(3u);
		Assert.Equal(3u, fired.PlayerId.Value);
		Assert.Equal(new[] { 1, 1 }, new[] { firedHits.n, leftHits.n });
	}

	[Fact]
	public void IdEvents_MatchTheirIdExactly_AnEmptyIdMatchesAll()
	{
		Start();
		Hits any = On(Add(new SequenceEvent_OnScreenClosed()), "Out");
		Hits hits = On(Add(new SequenceEvent_OnScreenClosed { ScreenId = "GachaUI" }), "Out");
		foreach (Node n in new Node[] { new SequenceEvent_OnScreenStarted { ScreenId = "GachaUI" },
			new SequenceEvent_OnTutorialDialogClosed { TutorialId = "GachaUI" }, new SequenceEvent_CrateDestroyed { TutorialId = "GachaUI" },
			new SequenceEvent_PlayerDiedTutorial { TutorialId = "GachaUI" }, new SequenceEvent_CampaignStartedEvent { campaignId = "GachaUI" } })
		{
			seq.Link(Add(n), "Out", hits, "Hit");
		}
		Hits bracket = On(Add(new SequenceEvent_HoFBracket { bracketToTriggerOn = 2 }), "Out");

		foreach (string target in new[] { "GachaUI", "gachaui" })
		{
			Fire<SequenceEvent_OnScreenClosed>(target);
			Fire<SequenceEvent_OnScreenStarted>(target);
			Fire<SequenceEvent_OnTutorialDialogClosed>(target);
			Fire<SequenceEvent_CrateDestroyed>(target);
			Fire<SequenceEvent_PlayerDiedTutorial>(target);
			Fire<SequenceEvent_CampaignStartedEvent>(target);
			Assert.Equal(6, hits.n);
		}
		Fire<SequenceEvent_HoFBracket>(1);
		Assert.Equal(0, bracket.n);
		Fire<SequenceEvent_HoFBracket>(2);

		Assert.Equal(2, any.n);
		Assert.Equal(1, bracket.n);
	}

	[Fact]
	public void ScreenEvents_FiredByOpeningAPopup_ReachLiveSequences()
	{
		Start();
		Hits opened = On(Add(new SequenceEvent_OnScreenOpened { ScreenId = "MyStuffUI" }), "Out");

		ScreenManager.Instance.OpenPopup("MyStuffUI", false, false, false, false);
		Host.Step(10);

		Assert.Equal(1, opened.n);
	}

	[Fact]
	public void OnScreenOpened_TargetVariableBeatsScreenId_NonStringTargetsAlwaysPass()
	{
		Start();
		Hits byId = On(Add(new SequenceEvent_OnScreenOpened { ScreenId = "MyStuffUI" }), "Out");
		var byVar = Add(new SequenceEvent_OnScreenOpened { ScreenId = "MyStuffUI" });
		seq.LinkVariable(byVar, "Target", Var("GachaUI"));
		Hits byVarHits = On(byVar, "Out");

		Fire<SequenceEvent_OnScreenOpened>("MyStuffUI");
		Assert.Equal(new[] { 1, 0 }, new[] { byId.n, byVarHits.n });
		Fire<SequenceEvent_OnScreenOpened>("GachaUI");
		Fire<SequenceEvent_OnScreenOpened>(7);
		Fire<SequenceEvent_OnScreenClosed>("MyStuffUI");

		Assert.Equal(2, byId.n);
		Assert.Equal(2, byVarHits.n);
	}

	[Fact]
	public void PlainAndUpgradeEvents_FireOnlyForTheirType_UpgradeWritesFloats()
	{
		Start();
		var upgrade = Add(new SequenceEvent_OnUpgradeComplete());
		seq.LinkVariable(upgrade, "PartCategoryOut", Var());
		seq.LinkVariable(upgrade, "TierOut", Var());
		Hits upgrades = On(upgrade, "Out"), loot = On(Add(new SequenceEvent_OnLootinatorComplete()), "Out");

		Fire<SequenceEvent_OnUpgradeComplete>(new SequenceEvent_OnUpgradeComplete.PartEventInfo(2, 3));
		Fire<SequenceEvent_OnUpgradeComplete>("other");
		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.Equal(2f, upgrade.PartCategoryOut.Value);
		Assert.Equal(3f, upgrade.TierOut.Value);
		Assert.Equal(2, upgrades.n);
		Assert.Equal(0, loot.n);
	}

	[Fact]
	public void GameModeTime_FollowsTheModeTimer_UnlessAChampionshipStageSetsOne()
	{
		Start();
		var time = new SequenceVariable_GameModeTime();
		Tuning tuning = Tuning.Instance;
		ChampionshipData.Instance.stages = new[] { new ChampionshipData.Stage { gameTime = 90 }, new ChampionshipData.Stage() };

		Assert.Equal(tuning.Timer_DeathMatch, time.Value);
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.KillCount);
		Assert.Equal(tuning.Timer_KillCount, time.Value);
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.SuddenDeath);
		Assert.Equal(tuning.Timer_SuddenDeath, time.Value);
		Attr(GameAttributes.AttributeType.Championship, GameAttributes.ChampionshipType.kOn);
		Assert.Equal(90f, time.Value);
		ChampionshipData.Instance.selectedStage = 1;
		Assert.Equal(tuning.Timer_SuddenDeath, time.Value);
	}

	[Fact]
	public void NumPlayersAndPartType_ReadTheGameAndTheirCategory()
	{
		Start();
		var players = new SequenceVariable_NumPlayers();
		Assert.Equal(0f, players.GetValue<float>());
		EB.Sparx.Hub.Instance.GameManager.CreateOrJoinPrivateGame("seq", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 4 });
		Assert.Equal(1f, players.GetValue<float>());

		var part = new SequenceVariable_PartType();
		part.Value = 2.7f;
		Assert.Equal(2, part._partCategory);
		Assert.Equal(2f, part.Value);
	}

	[Fact]
	public void PlayerId_NotifiesOnlyOnChange_AndSerialises()
	{
		Start();
		var id = new SequenceVariable_PlayerId();
		int changes = 0;
		id.Changed += v => changes++;
		id.Value = 7u;
		id.Value = 7u;
		Assert.Equal(1, changes);

		var write = new EB.BitStream(false);
		id.Serialize(write);
		var copy = new SequenceVariable_PlayerId();
		copy.Serialize(new EB.BitStream(true, write.ToArray()));
		Assert.Equal(7u, copy.Value);
	}

	[Fact]
	public void Tuning_ReadsAFieldByName_AnUnknownNameLogsAndReadsZero()
	{
		Start();
		Tuning.Instance.Timer_KillCount = 42f;
		var known = Add(new SequenceVariable_Tuning { Name = "Timer_KillCount" });
		var unknown = Add(new SequenceVariable_Tuning { Name = "NoSuchField" });
		Host.Step();

		Assert.Equal(42f, known.Value);
		Assert.Equal(0f, unknown.GetValue<float>());
		Assert.Single(Host.Errors);
	}
}
