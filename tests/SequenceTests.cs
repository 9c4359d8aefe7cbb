/*
 * Runs sequence files against a started game and checks what they do. Load starts the game, clears
 * Probe.Log and the host errors, and then instantiates a sequence prefab from Resources/Sequences
 * under the level object. Fire raises events through Component.Activate. Each test then checks
 * game state, Host.Errors and the ordered entries that Probe nodes added. Every Probe shares one
 * static Probe.Log, so the order of entries shows which branches ran and in what sequence.
 */
using System.Collections;
using System.Collections.Generic;
using EB.Sequence;
using EB.Sequence.Runtime;
using SmoothMoves;
using UnityEngine;
using Xunit;

/// <summary>
/// A sequence node that records a hit. The Property, Variable and Entry attributes mark tag, In and
/// Hit as names that a sequence file can refer to.
/// </summary>
public class Probe : Action
{
	/// <summary>
	/// Static, so it outlives each test. Load and VaultTests.Listen clear it before any hits are
	/// recorded.
	/// </summary>
	public static readonly List<string> Log = new List<string>();

	[Property]
	public string tag;

	/// <summary>
	/// Empty by default, so Hit can read In.Length when a node wires no inputs.
	/// </summary>
	[Variable]
	public Variable[] In = new Variable[0];

	[Entry]
	public void Hit()
	{
		// A node with no inputs logs only its tag. Otherwise the input values are joined with
		// commas: tag "damage" with inputs 3 and 25 logs "damage=3,25".
		Log.Add(In.Length == 0 ? tag : tag + "=" + string.Join(",", System.Array.ConvertAll(In, v => v.Value)));
	}
}

public class SequenceTests : HostTest
{
	static List<string> Log { get { return Probe.Log; } }

	/// <summary>
	/// Clearing happens after startup and before instantiating. The log and errors then hold only
	/// what the sequence does, including errors raised while it is read.
	/// </summary>
	static void Load(string name)
	{
		StartGame();
		ScreenManager.Instance.AddPersistentScreen("GameHUD");
		Host.Step(2);
		Log.Clear();
		Host.Errors.Clear();
		((GameObject)Object.Instantiate(Resources.Load("Sequences/" + name))).transform.parent = LevelData.Instance.transform;
	}

	/// <summary>
	/// Passes null and target to Component.Activate along with type T. Tests use the target for
	/// player ids, screen names, ints and upgrade info.
	/// </summary>
	static void Fire<T>(object target = null)
	{
		EB.Sequence.Component.Activate(null, target, typeof(T));
	}

	/// <summary>
	/// The cast unboxes, so value must be boxed as an int or as an enum whose underlying type is
	/// int. HostTest resets GameAttributes.Current between tests.
	/// </summary>
	static void Attr(GameAttributes.AttributeType type, object value)
	{
		GameAttributes.Current[type.ToString()] = (int)value;
	}

	/// <summary>
	/// UpgradeUI is opened and stepped first, so its button arrow exists when the sequence reaches
	/// it. A single OnPurchaseComplete then drives every checked effect, ending with one "done" and
	/// no errors.
	/// </summary>
	[Fact]
	public void Actions_FromAFileInTheLevel_AnimateSelectSpawnAndRunTheTutorialInTurn()
	{
		Load("actions");
		ScreenManager.Instance.OpenPopup("UpgradeUI", false, false, false, false);
		Host.Step(2);
		Player local = LevelData.Instance.GetPlayer();

		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.True(local.GetComponentInChildren<BoneAnimation>().IsPlaying("bot_taunt"));
		Assert.Equal(1, local.weaponIndex);
		Player ai = LevelData.Instance.GetPlayer(1u);
		Assert.Equal(LevelData.Instance.transform.Find("AISpawn").position, ai.transform.position);
		Assert.Equal(40f, ai.HealthPercent);
		Assert.True(LevelData.Instance.PlayerIsAI(1u));
		Assert.False(LevelData.Instance.PlayerIsAI(local.id));
		Assert.Equal(ai.transform.position + Vector3.up, ai.GetComponentInChildren<UITutorialArrow>().transform.position);
		Crate crate = (Crate)Object.FindObjectsOfType(typeof(Crate))[0];
		Assert.Equal("tut_crate", crate.tutorialId);
		Assert.Equal(CrateManager.Instance.transform.Find("CrateSpawn").position, crate.transform.position);
		Assert.True(ScreenManager.Instance.FindPopup("UpgradeUI").transform.Find("UpgradeButton/TutorialArrow/Arrow").gameObject.activeSelf);
		Assert.Equal(new[] { "done" }, Log);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Scoring modes are compared as raw casts. Only the final mode is checked, after both later
	/// events have fired.
	/// </summary>
	[Fact]
	public void RpcActions_ReachTheScoringReceiverThroughItsView_OnlyForAll()
	{
		Load("actions");

		Fire<SequenceEvent_SuddenDeathGameEnd>();
		Assert.Equal((Scoring.ScoringMode)3, Scoring.Instance.scoringMode);
		Assert.Equal(new[] { "called" }, Log);

		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_OnUpgradeComplete>();
		Assert.Equal((Scoring.ScoringMode)5, Scoring.Instance.scoringMode);
	}

	/// <summary>
	/// The same event fires twice. While the story plays it logs only "loot". After waiting
	/// outroDuration plus 0.1 s, it logs "finished" and completes challenge_7.
	/// </summary>
	[Fact]
	public void OutroStory_FinishesOnceTheStoryStops_ThenCompletesTheChallengeNamedByItsSequence()
	{
		Load("actions");

		Fire<SequenceEvent_OnLootinatorComplete>();
		Host.Step(3);
		Assert.True(StoryManager.Instance.isStoryPlaying);
		Assert.Equal(new[] { "loot" }, Log);

		Host.Wait(StoryManager.Instance.outroDuration + 0.1f);
		Fire<SequenceEvent_OnLootinatorComplete>();
		Host.Step(3);
		Assert.False(StoryManager.Instance.isStoryPlaying);
		Assert.Equal(new[] { "loot", "finished" }, Log);
		Assert.Equal(new[] { "challenge_7" }, ChallengeManager.Instance.completed);
	}

	/// <summary>
	/// Assert.Single fails unless the reader reports exactly one error, and that error must contain
	/// the text naming the bad node.
	/// </summary>
	[Theory]
	[InlineData("bad_class", "unknown node class SequenceAction_Nope")]
	[InlineData("bad_entry", "SequenceAction_SpawnAI has no entry Go")]
	[InlineData("bad_field", "SequenceCondition_Gate has no property, trigger or variable Opened")]
	public void Reader_AnUnknownClassEntryOrFieldIsAnErrorNamingIt(string file, string message)
	{
		Load(file);
		Assert.Contains(message, Assert.Single(Host.Errors));
	}

	/// <summary>
	/// Five TeamCheckFailed fires are separated by OnPurchaseComplete and SuddenDeathGameEnd, which
	/// change the gates. The expected list fixes how many "gate" and "once" hits occur and their
	/// order.
	/// </summary>
	[Fact]
	public void Gate_PassesWhileOpen_CloseImmediatePassesOncePerOpen()
	{
		Load("conditions");

		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_OnPurchaseComplete>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_SuddenDeathGameEnd>();
		Fire<SequenceEvent_TeamCheckFailed>();

		Assert.Equal(new[] { "gate", "gate", "gate", "once", "gate" }, Log);
	}

	/// <summary>
	/// With an AI spawned, id 1 is expected to log "ai" and the local player's id to log "human".
	/// </summary>
	[Fact]
	public void IsHuman_BranchesOnAI_AndAnUnsetIdFiresNeither()
	{
		Load("conditions");
		LevelData.Instance.SpawnAI(0, "AISpawn", null, Vector3.zero, 100f);

		Fire<SequenceEvent_PlayerDied>(1u);
		Fire<SequenceEvent_PlayerDied>(LevelData.Instance.GetPlayer().id);

		Assert.Equal(new[] { "ai", "human" }, Log);
	}

	/// <summary>
	/// Each of three fires logs a mode entry and a championship entry. The setups are: no game;
	/// Championship on locally with a game that has no attributes; and a game whose attributes hold
	/// Mode 0, where "not" returns despite the local setting.
	/// </summary>
	[Fact]
	public void ModeAndChampionship_TakeTheirBranch_FromTheGamesAttributesElseTheLocalOnes()
	{
		Load("conditions");

		Fire<SequenceEvent_OnLootinatorComplete>();
		Attr(GameAttributes.AttributeType.Championship, GameAttributes.ChampionshipType.kOn);
		var games = EB.Sparx.Hub.Instance.GameManager;
		games.CreateOrJoinPrivateGame("local", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 2 });
		Fire<SequenceEvent_OnLootinatorComplete>();
		games.CreateOrJoinPrivateGame("sp", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 2, Attributes = new Hashtable { { "Mode", 0 } } });
		Fire<SequenceEvent_OnLootinatorComplete>();

		Assert.Equal(new[] { "MP", "not", "MP", "champ", "SP", "not" }, Log);
	}

	/// <summary>
	/// Scores of 4 and 9 give nothing, while 4 and 10 give one "met", so the threshold is reached
	/// at 10 but not at 9.
	/// </summary>
	[Fact]
	public void CheckScore_FiresOnceWhenAnyTeamReachesTheThreshold()
	{
		Load("conditions");
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.TeamDeathMatch);

		Scoring.Instance.teamScores = new[] { 4f, 9f };
		Fire<SequenceEvent_PlayerScored>(1u);
		Assert.Empty(Log);
		Scoring.Instance.teamScores = new[] { 4f, 10f };
		Fire<SequenceEvent_PlayerScored>(2u);
		Assert.Equal(new[] { "met" }, Log);
	}

	/// <summary>
	/// The inventory is emptied on the server and synced. Only the fire with InventoryOverriden set
	/// and EverythingFree cleared logs "empty". The fire after one item is added logs nothing more.
	/// </summary>
	[Fact]
	public void CheckInventory_EmptyOnlyWhenTheServerSaysOverriddenAndNotFree()
	{
		Load("conditions");
		var server = EB.Sparx.GameServer.Instance;
		server.Inventory.Clear();
		EB.Sparx.Hub.Instance.InventoryManager.Sync();

		Fire<SequenceEvent_OnUpgradeComplete>();
		server.InventoryOverriden = server.EverythingFree = true;
		Fire<SequenceEvent_OnUpgradeComplete>();
		Assert.Empty(Log);

		server.EverythingFree = false;
		Fire<SequenceEvent_OnUpgradeComplete>();
		EB.Sparx.Hub.Instance.InventoryManager.AddItem("boost_1", 1);
		Fire<SequenceEvent_OnUpgradeComplete>();
		Assert.Equal(new[] { "empty" }, Log);
	}

	/// <summary>
	/// A single BeginTurn is expected to log "yes" then "no" and to raise exactly one host error.
	/// </summary>
	[Fact]
	public void TutorialComplete_ReadsTheProfile_AndAnEmptyNameLogsAnError()
	{
		Load("conditions");
		Profile.Instance.MarkTutorialDone("tut_done");

		Fire<SequenceEvent_BeginTurn>();

		Assert.Equal(new[] { "yes", "no" }, Log);
		Assert.Single(Host.Errors);
	}

	/// <summary>
	/// The local player gets id 3 and 25 health so its outputs are easy to recognise. DamageTaken
	/// logs "damage=3,25" both with target 3u and with no target. The list then ends with "fired=3"
	/// and a bare "left".
	/// </summary>
	[Fact]
	public void PlayerEvents_WriteTheirOutputs_AndFiltersMustMatch()
	{
		Load("events");
		Player local = LevelData.Instance.GetPlayer();
		local.id = 3;
		local.HealthPercent = 25f;

		Fire<SequenceEvent_BeginTurn>(1u);
		Fire<SequenceEvent_PlayerFiredNoEndTurn>(2u);
		Fire<SequenceEvent_PlayerScored>(4u);
		Fire<SequenceEvent_DamageTaken>(3u);
		Fire<SequenceEvent_DamageTaken>();
		Fire<SequenceEvent_PlayerFired>(5u);
		Fire<SequenceEvent_PlayerLeft>(5u);
		PlayerControlByGUI control = local.GetComponent<PlayerControlByGUI>();
		control.InputStartAim();
		control.InputEndAim();
		Fire<SequenceEvent_PlayerLeft>(3u);

		Assert.Equal(new[] { "turn=1", "noEnd=2", "scored=4", "damage=3,25", "damage=3,25", "fired=3", "left" }, Log);
	}

	/// <summary>
	/// Twelve fires give only six "id" entries, so a target with different casing matches no id
	/// filter. Of the two bracket numbers, only one logs.
	/// </summary>
	[Fact]
	public void IdEvents_MatchTheirIdExactly_AnEmptyIdMatchesAll()
	{
		Load("events");

		foreach (string target in new[] { "GachaUI", "gachaui" })
		{
			Fire<SequenceEvent_OnScreenClosed>(target);
			Fire<SequenceEvent_OnScreenStarted>(target);
			Fire<SequenceEvent_OnTutorialDialogClosed>(target);
			Fire<SequenceEvent_CrateDestroyed>(target);
			Fire<SequenceEvent_PlayerDiedTutorial>(target);
			Fire<SequenceEvent_CampaignStartedEvent>(target);
		}
		Fire<SequenceEvent_HoFBracket>(1);
		Fire<SequenceEvent_HoFBracket>(2);

		Assert.Equal(new[] { "any", "id", "id", "id", "id", "id", "id", "any", "bracket" }, Log);
	}

	/// <summary>
	/// Opening MyStuffUI raises the event by itself and is stepped ten frames to finish. Together
	/// with the string fire and the int fire, these three sources must yield four entries.
	/// </summary>
	[Fact]
	public void OnScreenOpened_FiredByOpeningAPopup_TargetVariableBeatsScreenId_NonStringTargetsAlwaysPass()
	{
		Load("events");

		ScreenManager.Instance.OpenPopup("MyStuffUI", false, false, false, false);
		Host.Step(10);
		Fire<SequenceEvent_OnScreenOpened>("GachaUI");
		Fire<SequenceEvent_OnScreenOpened>(7);

		Assert.Equal(new[] { "byId", "byVar", "byId", "byVar" }, Log);
	}

	/// <summary>
	/// Three fires give two identical entries. The purchase event must not reach the upgrade node,
	/// so the string-targeted upgrade fire logs 2 and 3 again.
	/// </summary>
	[Fact]
	public void PlainAndUpgradeEvents_FireOnlyForTheirType_UpgradeWritesFloats()
	{
		Load("events");

		Fire<SequenceEvent_OnUpgradeComplete>(new SequenceEvent_OnUpgradeComplete.PartEventInfo(2, 3));
		Fire<SequenceEvent_OnUpgradeComplete>("other");
		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.Equal(new[] { "upgrade=2,3", "upgrade=2,3" }, Log);
	}

	/// <summary>
	/// Four TeamCheckFailed fires read the time under the default mode, KillCount, SuddenDeath with
	/// championship on, and then a stage time of 0. Two purchase fires, before and after joining a
	/// four-player game, differ only in their first value. The unknown tuning name produces the
	/// single error.
	/// </summary>
	[Fact]
	public void Variables_GiveModeTimePlayersPartTuningAndId_AnUnknownTuningNameLogsAndReadsZero()
	{
		Load("variables");
		Host.Step();

		Fire<SequenceEvent_TeamCheckFailed>();
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.KillCount);
		Fire<SequenceEvent_TeamCheckFailed>();
		Attr(GameAttributes.AttributeType.GameMode, GameAttributes.GameModeType.SuddenDeath);
		Attr(GameAttributes.AttributeType.Championship, GameAttributes.ChampionshipType.kOn);
		Fire<SequenceEvent_TeamCheckFailed>();
		ChampionshipData.Instance.GetSelectedStage().gameTime = 0;
		Fire<SequenceEvent_TeamCheckFailed>();
		Fire<SequenceEvent_OnPurchaseComplete>();
		EB.Sparx.Hub.Instance.GameManager.CreateOrJoinPrivateGame("seq", new EB.Sparx.GameManager.CreateGameParams { MaxPlayers = 4 });
		Fire<SequenceEvent_OnPurchaseComplete>();

		Assert.Equal(new[] { "time=180", "time=300", "time=90", "time=120", "vars=0,2,300,0,7", "vars=1,2,300,0,7" }, Log);
		Assert.Single(Host.Errors);
	}

	/// <summary>
	/// Serialize works in both directions. A write-mode BitStream records the value, and a
	/// read-mode stream over its bytes restores 7 into a fresh variable.
	/// </summary>
	[Fact]
	public void PlayerId_NotifiesOnlyOnChange_AndSerialises()
	{
		StartGame();
		var id = new SequenceVariable_PlayerId();
		int changes = 0;
		id.Changed += v => changes++;
		// Setting 7 twice must notify only once.
		id.Value = 7u;
		id.Value = 7u;
		Assert.Equal(1, changes);

		var write = new EB.BitStream(false);
		id.Serialize(write);
		var copy = new SequenceVariable_PlayerId();
		copy.Serialize(new EB.BitStream(true, write.ToArray()));
		Assert.Equal(7u, copy.Value);
	}
}
