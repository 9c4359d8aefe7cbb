// Stand-in for EB.Coroutines: routines and delayed callbacks driven by the host's frame step.
using System.Collections;
using UnityEngine;

namespace EB
{
	public static class Coroutines
	{
		public static Coroutine Run(IEnumerator routine)
		{
			return Host.AddCoroutine(routine);
		}

		public static void NextFrame(Action cb)
		{
			Run(After(0f, cb));
		}

		public static void SetTimeout(Action cb, int milliseconds)
		{
			Run(After(milliseconds / 1000f, cb));
		}

		static IEnumerator After(float seconds, Action cb)
		{
			float end = UnityEngine.Time.realtimeSinceStartup + seconds;
			do
			{
				yield return null;
			}
			while (UnityEngine.Time.realtimeSinceStartup < end);
			cb();
		}
	}
}
