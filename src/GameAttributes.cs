using System.Collections;

public static class GameAttributes
{
	public enum AttributeType
	{
		Championship,
		Mode,
		GameMode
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
		return System.Convert.ToInt32(Current[type.ToString()]);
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
		throw new System.NotImplementedException();
	}

	public static bool IsTutorialGameMode()
	{
		throw new System.NotImplementedException();
	}
}
