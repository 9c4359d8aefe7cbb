/*
 * Reads game attributes as ints, keyed by the attribute's enum name. The source is the current hub
 * game's attribute table, or the static Current table when there is no hub, no game, or no table.
 * Helpers cast these ints to the mode enums, and GetTeamCount derives the team count from the game
 * mode and the level.
 */
using System.Collections;

public static class GameAttributes
{
	public enum AttributeType
	{
		Championship,
		Mode,
		GameMode,
		Tutorial
	}

	public enum ChampionshipType
	{
		kOff,
		kOn
	}

	public enum ModeType
	{
		SP,
		MP,
		kCampaign
	}

	public enum GameModeType
	{
		DeathMatch,
		TeamDeathMatch,
		KillCount,
		SuddenDeath
	}

	public static Hashtable Current = new Hashtable();

	public static int GetValue(AttributeType type)
	{
		EB.Sparx.Hub hub = EB.Sparx.Hub.Instance;
		Hashtable table = (hub != null && hub.GameManager.Game != null ? hub.GameManager.Game.Params.Attributes : null) ?? Current;
		// A missing key yields null, which Convert.ToInt32 turns into 0.
		return System.Convert.ToInt32(table[type.ToString()]);
	}

	public static ChampionshipType GetChampionshipMode(int id)
	{
		return (ChampionshipType)id;
	}

	public static ModeType GetMode(int id)
	{
		return (ModeType)id;
	}

	public static GameModeType GetGameMode(int id)
	{
		return (GameModeType)id;
	}

	public static int GetTeamCount()
	{
		if (GetGameMode(GetValue(AttributeType.GameMode)) == GameModeType.TeamDeathMatch)
		{
			return 2;
		}
		LevelData level = LevelData.Instance;
		// Outside team deathmatch, each AI and the player count as a team: 3 AI plus a player
		// gives 4, and no level gives 0.
		return level != null ? level.aiPlayers.Count + (level.GetPlayer() != null ? 1 : 0) : 0;
	}

	public static bool IsTutorialGameMode()
	{
		return GetValue(AttributeType.Tutorial) != 0;
	}
}
