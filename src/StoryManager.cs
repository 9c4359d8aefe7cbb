using UnityEngine;

public class StoryManager : MonoBehaviour
{
	public static StoryManager Instance { get; private set; }

	public bool isStoryPlaying { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void OutroStory()
	{
		throw new System.NotImplementedException();
	}
}
