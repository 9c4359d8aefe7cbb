/*
 * Checks the position, colour, scale and tint lerp components by stepping the host clock in fixed
 * slices and reading the animated value after each slice. Each test sets the delay, duration and
 * endpoints, counts the start and complete events, then starts the animation.
 */
using UnityEngine;

public class LerpAnimationTests : HostTest
{
	[Fact]
	public void MoveWaitsItsDelayThenLerpsToTheEndAndCompletesOnce()
	{
		LerpAnimation lerp = new GameObject("mover").AddComponent<LerpAnimation>();
		lerp.timeToBeginAnimation = 0.5f;
		lerp.animationDuration = 2.0f;
		lerp.startPoint = new Vector3(0, 0, 0);
		lerp.endPoint = new Vector3(10, 0, 0);
		int completed = 0, started = 0;
		lerp.animationComplete += () => completed++;
		lerp.animationStart += () => started++;
		lerp.BeginAnimation();

		Host.Step(0.4f);
		Assert.Equal(0, started);
		Assert.Equal(LerpAnimation.State.WaitingToMove, lerp.GetAnimationState());
		Host.Step(0.2f);
		Assert.Equal(1, started);
		// The expected x of 5 means the 2 s run is timed from the step that raised animationStart
		// at 0.6 s, so one more second is half of the way from 0 to 10.
		Host.Step(1f);
		Assert.Equal(5f, lerp.transform.localPosition.x, 3);
		Host.Step(1.1f);
		Assert.Equal(new Vector3(10, 0, 0), lerp.transform.localPosition);
		// A further second past the end checks that completion fired once, not on every later
		// step.
		Host.Step(1f);
		Assert.Equal(1, completed);
		Assert.False(lerp.IsAnimating());
	}

	[Fact]
	public void ColourFadesTheWidgetFromStartToEnd()
	{
		GameObject go = new GameObject("fader");
		UIWidget widget = go.AddComponent<UISprite>();
		LerpColorAnimation lerp = go.AddComponent<LerpColorAnimation>();
		lerp.timeToBeginAnimation = 0.25f;
		lerp.animationDuration = 1.0f;
		lerp.startPoint = Color.black;
		lerp.endPoint = Color.white;
		int completed = 0;
		lerp.animationComplete += () => completed++;
		lerp.BeginAnimation();

		Host.Step(0.3f);
		Assert.Equal(0f, lerp.GetAnimationProgress());
		// The same timing rule applies here: 0.5 s into a 1 s fade from black to white gives red
		// 0.5.
		Host.Step(0.5f);
		Assert.Equal(0.5f, widget.color.r, 3);
		Host.Step(0.6f);
		Assert.Equal(Color.white, widget.color);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void ScaleGrowsFromStartToEndAfterTheDelay()
	{
		LerpScaleAnimation lerp = new GameObject("scaler").AddComponent<LerpScaleAnimation>();
		lerp.timeToBeginAnimation = 0.2f;
		lerp.animationDuration = 0.5f;
		lerp.startPoint = Vector3.one;
		lerp.endPoint = new Vector3(3, 3, 3);
		int completed = 0;
		lerp.animationComplete += () => completed++;
		lerp.BeginAnimation();

		Host.Step(0.25f);
		// 0.125 of 0.5 s is a quarter, so scale x is 1 + 0.25 × (3 − 1) = 1.5.
		Host.Step(0.125f);
		Assert.Equal(1.5f, lerp.transform.localScale.x, 3);
		Host.Step(0.4f);
		Assert.Equal(new Vector3(3, 3, 3), lerp.transform.localScale);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void TintRunsItsStepsInOrderEachFromTheColourTheLastReached()
	{
		GameObject go = new GameObject("tint");
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.color = Color.black;
		TintAnimation tint = go.AddComponent<TintAnimation>();
		tint.target = sprite;
		tint.tintAnimData = new[]
		{
			new TintAnimation.TintAnimData { duration = 1f, tintTo = Color.red },
			new TintAnimation.TintAnimData { duration = 1f, tintTo = new Color(0, 0, 1, 1) },
		};
		// Time that passes before Animate must not count toward the first step.
		Host.Step(0.125f);
		tint.Animate();

		Host.Step(0.5f);
		Assert.Equal(new Color(0.5f, 0, 0, 1), sprite.color);
		Host.Step(0.5f);
		Assert.Equal(Color.red, sprite.color);
		Host.Step(0.5f);
		// Red and blue at 0.5 each show that the second step lerps from red, where the first step
		// ended, not from the original black.
		Assert.Equal(new Color(0.5f, 0, 0.5f, 1), sprite.color);
		Host.Step(0.5f);
		Assert.Equal(new Color(0, 0, 1, 1), sprite.color);
		Host.Step(0.5f);
		Assert.Equal(new Color(0, 0, 1, 1), sprite.color);
		Assert.Empty(Host.Errors);
	}
}
