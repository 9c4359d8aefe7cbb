/*
 * Holds the championship stages and the selected index behind a static instance set in Awake.
 * GetSelectedStage indexes the array directly.
 */
using UnityEngine;

public class ChampionshipData : MonoBehaviour
{
	public class Stage
	{
		public int gameTime;
	}

	public static ChampionshipData Instance { get; private set; }

	public Stage[] stages = new Stage[0];
	public int selectedStage;

	void Awake()
	{
		Instance = this;
	}

	public Stage GetSelectedStage()
	{
		return stages[selectedStage];
	}
}
