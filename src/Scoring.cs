using UnityEngine;

public class Scoring : MonoBehaviour
{
	public enum ScoringMode
	{
	}

	public static Scoring Instance { get; private set; }

	public ScoringMode scoringMode;

	void Awake()
	{
		Instance = this;
	}

	void SetScoringMode(int mode)
	{
		scoringMode = (ScoringMode)mode;
	}

	public float GetScoreByTeam(int team)
	{
		throw new System.NotImplementedException();
	}
}
