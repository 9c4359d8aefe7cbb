/*
 * Plays every active LerpAnimation under a root as an intro or an outro, then calls done when they
 * have all finished. An outro swaps each lerp's start and end points before running and swaps them
 * back afterwards, so the stored intro direction is kept. Update checks the running transitions
 * each frame; a transition finishes once none of its lerps is present, animating and active. A
 * root with no active lerps calls done at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EBUI_TransitionManager : MonoBehaviour
{
	class Transition
	{
		public List<LerpAnimation> lerps = new List<LerpAnimation>();
		public bool outro;
		public EB.Action done;
	}

	public static EBUI_TransitionManager Instance { get; private set; }

	List<Transition> _running = new List<Transition>();

	void Awake()
	{
		Instance = this;
	}

	public void RunIntroTransitions(GameObject root, EB.Action done)
	{
		Run(root, false, done);
	}

	public void RunOutroTransitions(GameObject root, EB.Action done)
	{
		Run(root, true, done);
	}

	void Run(GameObject root, bool outro, EB.Action done)
	{
		Transition transition = new Transition();
		transition.outro = outro;
		transition.done = done;
		foreach (LerpAnimation lerp in EB.Util.FindAllComponents<LerpAnimation>(root))
		{
			if (lerp.gameObject.activeInHierarchy)
			{
				if (outro)
				{
					Swap(lerp);
				}
				// Snapping to the start point makes each run begin from the same place, even after
				// a run that was cut short.
				lerp.transform.localPosition = lerp.startPoint;
				lerp.BeginAnimation();
				transition.lerps.Add(lerp);
			}
		}
		if (transition.lerps.Count == 0)
		{
			if (done != null)
			{
				done();
			}
			return;
		}
		_running.Add(transition);
	}

	static void Swap(LerpAnimation lerp)
	{
		Vector3 start = lerp.startPoint;
		lerp.startPoint = lerp.endPoint;
		lerp.endPoint = start;
	}

	void Update()
	{
		// Iterates over a copy because finished transitions are removed during the loop, and done
		// may start new ones.
		foreach (Transition transition in _running.ToArray())
		{
			if (transition.lerps.Exists(l => l != null && l.IsAnimating() && l.gameObject.activeInHierarchy))
			{
				continue;
			}
			_running.Remove(transition);
			if (transition.outro)
			{
				transition.lerps.ForEach(l => { if (l != null) Swap(l); });
			}
			if (transition.done != null)
			{
				transition.done();
			}
		}
	}
}
