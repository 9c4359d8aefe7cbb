using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
	public static ChallengeManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void Complete(string challengeName, bool completed)
	{
		throw new System.NotImplementedException();
	}
}
