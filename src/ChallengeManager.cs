/*
 * Keeps the names of completed challenges. Complete removes a name first and re-adds it only when
 * completed is true, so repeated calls leave at most one copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
	public static ChallengeManager Instance { get; private set; }

	public List<string> completed = new List<string>();

	void Awake()
	{
		Instance = this;
	}

	public void Complete(string challengeName, bool completed)
	{
		this.completed.Remove(challengeName);
		if (completed)
		{
			this.completed.Add(challengeName);
		}
	}
}
