/*
 * Fades the color of this object's UIWidget from startPoint to endPoint after a delay, using a
 * wait phase and then a move phase timed in Update. BeginAnimation starts the wait; animationStart
 * fires when the delay has elapsed and animationComplete when the color reaches endPoint.
 */
using System;
using UnityEngine;

// This class moves a single object color from a start postion to an end color. It includes a delay.  
public class LerpColorAnimation : MonoBehaviour 
{
	public enum State
	{
		Stopped,
		WaitingToMove,
		Moving,
	}
	
	public float timeToBeginAnimation;
	public float animationDuration;
	public Color startPoint;
	public Color endPoint;
	
	float progress;
	State state;
	
	/// <summary>
	/// Found once in Awake; Update writes every interpolated color to it, so the object needs a
	/// UIWidget before the animation runs.
	/// </summary>
	UIWidget widget;
	
	public event EB.Action animationComplete;
	public event EB.Action animationStart;
		
		
	public void BeginAnimation()
	{
		progress = 0.0f;
		state = State.WaitingToMove;
	}
	
	public void StopAnimation()
	{
		state = State.Stopped;
	}
	
	public bool IsAnimating()
	{
		return state != State.Stopped;
	}
	
	public float GetAnimationProgress()
	{
		if (state == State.WaitingToMove)
		{
			return 0.0f;
		}
		
		// Progress is cleared on stopping, so this reads 0 both before the delay ends and after
		// completion.
		return progress / animationDuration;
	}
	
	void Awake()
	{
		widget = EB.Util.FindComponent<UIWidget>(gameObject);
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
				// The color is set exactly to endPoint rather than left at the last interpolated
				// step, and state is already Stopped when the handler runs.
				state = State.Stopped;
				progress = 0.0f;
				Color newColor = endPoint;
				widget.color = newColor;
				
				if (animationComplete != null)
				{
					animationComplete();
				}
			}
			else
			{
				Color newColor = Color.Lerp(startPoint, endPoint, progress / animationDuration);
				widget.color = newColor;
			}
			break;
		}
	}
}
