/*
 * One player's row on the results screen. Write-only properties set the name, score and kills
 * labels and show or hide child objects. The frame height switches between a points-only size and
 * a points-and-kills size. OnPlayerReady stores the animation names and plays the first one on a
 * child BoneAnimation, and Update replays it every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class ResultsPlayerUiItem : MonoBehaviour
{
	public	float 						minIdleTime	=	4.0f;
	public	float 						maxIdleTime	=	8.0f;
	public 	float 						HeightPointsOnly	=	70.0f;
	public 	float 						HeightPointsAndKills	=	132.0f;

	private	BoneAnimation				_smCharacter;
	private float 						_timer;
	private List<string>				_anims;

	void Awake()
	{
		_anims 				= new List<string>();
		// Uses the setter, so each row starts at HeightPointsOnly with the kills label and title
		// hidden.
		showBothKillsAndPoints	=	false;
	}
	
	public string playerName 	{set{EB.UIUtils.SetLabelContents(this.gameObject, "PlayerName", value);}}
	public string playerScore 	{set{EB.UIUtils.SetLabelContents(this.gameObject, "PlayerScore", value);}}
	public string playerKills 	{set{EB.UIUtils.SetLabelContents(this.gameObject, "PlayerKills", value);}}
	public uint playerId 		{ get; set; }
	public int teamId 			{set{}}

	public bool showScoring
	{
		set
		{
			GameObject goFrame = EB.Util.GetObjectExactMatch(this.gameObject, "frame");
			goFrame.SetActive(value);
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerKills").SetActive(value);
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerKillsTitle").SetActive(value);
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerScore").SetActive(value);
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerScoreTitle").SetActive(value);
		}
	}

	public bool isPresent
	{
		set
		{
			gameObject.SetActive(value);
		}
	}

	public bool showBothKillsAndPoints
	{
		set
		{
			GameObject goFrame = EB.Util.GetObjectExactMatch(this.gameObject, "frame");
			float h = value ? HeightPointsAndKills : HeightPointsOnly;
			// Only the y scale changes: true gives 132, false gives 70 with the defaults.
			goFrame.transform.localScale = new Vector3(goFrame.transform.localScale.x, h, goFrame.transform.localScale.z);
			
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerKills").SetActive(value);
			EB.Util.GetObjectExactMatch(this.gameObject, "PlayerKillsTitle").SetActive(value);
		}
	}


	public void OnPlayerReady(string[] anims)
	{								
		_smCharacter = gameObject.GetComponentInChildren<BoneAnimation>();
		// Names are appended, so a second call leaves the first list's first name at index 0.
		_anims.AddRange(anims);		

		if (_smCharacter != null && _anims.Count > 0)
		{
			_smCharacter.Play(_anims[0], PlayMode.StopAll);
		}
	}


	void Update ()
	{

		//	keep animation going
		_smCharacter = gameObject.GetComponentInChildren<BoneAnimation>();
		if (_smCharacter == null)
		{
			return;
		}

		if ( _anims.Count > 0 ) 
		{
			// StopSameLayer, unlike the StopAll used at start, leaves animations on other layers
			// running.
			_smCharacter.Play( _anims[0] , PlayMode.StopSameLayer );
		}
	}
}
