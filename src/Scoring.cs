/*
 * Singleton holding the scoring mode and per-team scores; a team index past the end of the array
 * reads as zero.
 */
using UnityEngine;

public class Scoring : MonoBehaviour
{
	public enum ScoringMode
	{
	}

	public static Scoring Instance { get; private set; }

	public ScoringMode scoringMode;
	public float[] teamScores = new float[0];

	void Awake()
	{
		Instance = this;
	}

	void SetScoringMode(int mode)
	{
		// ScoringMode has no named values, so the integer is cast as is.
		scoringMode = (ScoringMode)mode;
	}

	public float GetScoreByTeam(int team)
	{
		return team < teamScores.Length ? teamScores[team] : 0f;
	}
}
