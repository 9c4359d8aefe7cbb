using System.Collections.Generic;
using UnityEngine;

public class Scoring : MonoBehaviour
{
	public enum ScoringMode
	{
	}

	public static Scoring Instance { get; private set; }

	public ScoringMode scoringMode;
	readonly Dictionary<int, float> _teamScores = new Dictionary<int, float>();

	void Awake()
	{
		Instance = this;
	}

	void SetScoringMode(int mode)
	{
		scoringMode = (ScoringMode)mode;
	}

	public void AddScore(uint playerId, int team, float points)
	{
		_teamScores[team] = GetScoreByTeam(team) + points;
		EB.Sequence.Component.Activate(gameObject, playerId, typeof(SequenceEvent_PlayerScored));
	}

	public float GetScoreByTeam(int team)
	{
		float score;
		return _teamScores.TryGetValue(team, out score) ? score : 0f;
	}
}
