/*
 * Scales this object from startPoint to endPoint after a delay, timing a wait phase and then a
 * move phase in Update. BeginAnimation starts it; animationStart fires as the delay ends and
 * animationComplete after the exact end scale is applied.
 */
using System;
using UnityEngine;

// This class scales a single object from a start scale to an end scale. It includes a delay.  
public class LerpScaleAnimation : MonoBehaviour 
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
	/// Lets callers poll the phase; only this class sets it.
	/// </summary>
	public State state { get; private set; }
		
	public event EB.Action animationComplete;
	public event EB.Action animationStart;

	void Awake()
	{
		state = State.Stopped;
	}
		
	public void BeginAnimation()
	{
		progress = 0.0f;
		state = State.WaitingToMove;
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
				
				// Time past the delay is dropped, so the scale always starts from exactly
				// startPoint.
				state = State.Moving;
				progress = 0.0f;
			}
			break;
			
		case State.Moving:
			progress += Time.deltaTime;
			if (progress >= animationDuration)
			{
				state = State.Stopped;
				progress = 0.0f;
				Vector3 scalePos = endPoint;
				transform.localScale = scalePos;
				
				if (animationComplete != null)
				{
					animationComplete();
				}
			}
			else
			{
				Vector3 scalePos = Vector3.Lerp(startPoint, endPoint, progress / animationDuration);
				transform.localScale = scalePos;
			}
			break;
		}
	}
}
