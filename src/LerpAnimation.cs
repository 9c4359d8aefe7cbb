/*
 * Moves this object's local position from startPoint to endPoint after a delay, driven each frame
 * by Update. BeginAnimation starts a wait phase. Update counts progress first against
 * timeToBeginAnimation and then against animationDuration, firing animationStart and then
 * animationComplete as each phase ends.
 */
using System;
using UnityEngine;

// This class moves a single object from a start postion to an end postion. It includes a delay.  
public class LerpAnimation : MonoBehaviour 
{
	public enum State
	{
		Stopped,
		WaitingToMove,
		Moving,
	}
	
	public float timeToBeginAnimation;
	public float animationDuration;
	public Vector3 startPoint;
	public Vector3 endPoint;
	
	float progress;
	/// <summary>
	/// Runs Stopped, then WaitingToMove, then Moving; progress is reset to zero at each change so
	/// it times only the current phase.
	/// </summary>
	State state;
	
	public event EB.Action animationComplete;
	public event EB.Action animationStart;
		
		
	public void BeginAnimation()
	{
		progress = 0.0f;
		state = State.WaitingToMove;
	}
	
	public State GetAnimationState()
	{
		return state;
	}
	
	public void StopAnimation()
	{
		state = State.Stopped;
	}
	
	public bool IsAnimating()
	{
		return state != State.Stopped;
	}
	
	/// <summary>
	/// Reads 0 while waiting and 0 after completion, because progress is cleared; while moving, a
	/// duration of 2 with 0.5 seconds elapsed gives 0.25.
	/// </summary>
	public float GetAnimationProgress()
	{
		if (state == State.WaitingToMove)
		{
			return 0.0f;
		}
		
		return progress / animationDuration;
	}
	
	public void Update()
	{
		switch (state)
		{
		case State.Stopped:
			return;
			
		case State.WaitingToMove:
			progress += Time.deltaTime;
			if (progress >= timeToBeginAnimation)
			{
				if (animationStart != null)
				{
					animationStart();
				}
				
				state = State.Moving;
				progress = 0.0f;
			}
			break;
			
		case State.Moving:
			progress += Time.deltaTime;
			if (progress >= animationDuration)
			{
				// State is set to Stopped and the exact end point applied before animationComplete
				// runs, so a handler sees the final position and can call BeginAnimation to
				// restart.
				state = State.Stopped;
				progress = 0.0f;
				Vector3 pos = endPoint;
				transform.localPosition = pos;
				
				if (animationComplete != null)
				{
					animationComplete();
				}
			}
			else
			{
				Vector3 pos = Vector3.Lerp(startPoint, endPoint, progress / animationDuration);
				transform.localPosition = pos;
			}
			break;
		}
	}
}
