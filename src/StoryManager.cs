/*
 * Marks a story as playing for outroDuration seconds after OutroStory, and Update clears the flag
 * once that time has passed.
 */
using UnityEngine;

public class StoryManager : MonoBehaviour
{
	public static StoryManager Instance { get; private set; }

	public float outroDuration = 5f;
	float _endTime;

	public bool isStoryPlaying { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (isStoryPlaying && Time.time >= _endTime)
		{
			isStoryPlaying = false;
		}
	}

	public void OutroStory()
	{
		EB.Debug.Log("StoryManager > outro story");
		// Calling again while a story is playing restarts the timer.
		_endTime = Time.time + outroDuration;
		isStoryPlaying = true;
	}
}
