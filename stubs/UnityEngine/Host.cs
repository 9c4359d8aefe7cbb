// Host entry points that Unity's player would own: frame step, reset, input, coroutines (host stand-in).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Step advances Time by dt, snapshots the input pads, raises OnStep and clears the recorded
	/// draw calls. It then runs Start on live MonoBehaviours that have not started, followed by
	/// Update, the coroutine steps and LateUpdate. Finally it destroys queued objects, repeating
	/// while destruction queues more. A coroutine runs its first step at once and resumes no
	/// earlier than the next frame, and after a yielded WaitForSeconds or coroutine has finished.
	/// Reset destroys the root objects and restores time, input, platform, screen, caches and
	/// errors to their defaults.
	/// </summary>
	public static class Host
	{
		class Routine
		{
			public IEnumerator e;
			public Coroutine handle = new Coroutine();
			public float until;
			public Coroutine waitFor;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();

		public static string ResourcesRoot = AppContext.BaseDirectory + "Resources";
		public static readonly List<string> Errors = new List<string>();
		public static event Action OnReset;
		public static event Action OnStep;

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetButton(string name, bool down) { Input.buttons.want[name] = down; }
		public static void SetKey(KeyCode key, bool down) { Input.keys.want[key] = down; }
		public static void SetMouseButton(int button, bool down) { Input.mouse.want[button] = down; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void Wait(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += 1f / 30f) Step(); }

		public static void Step(float dt = 1f / 30f)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.time += dt;
			Time.realtimeSinceStartup += dt;
			Time.timeSinceLevelLoad += dt;
			Input.buttons.Frame();
			Input.keys.Frame();
			Input.mouse.Frame();
			if (OnStep != null) OnStep();
			Graphics.calls.Clear();
			foreach (Component c in Scripts())
				if (!c.started && c.Live) { c.started = true; Messages.Call(c, "Start"); }
			foreach (Component c in Scripts())
				if (c.started && c.Live) Messages.Call(c, "Update");
			StepRoutines();
			foreach (Component c in Scripts())
				if (c.started && c.Live) Messages.Call(c, "LateUpdate");
			while (pendingDestroy.Count > 0)
			{
				Object[] a = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in a) DoDestroy(o);
			}
		}

		static List<Component> Scripts()
		{
			List<Component> r = new List<Component>();
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is MonoBehaviour) r.Add(c);
			return r;
		}

		public static Coroutine AddCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { e = routine, frame = Time.frameCount };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			bool more;
			try { more = r.e.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more) { r.handle.done = true; routines.Remove(r); return; }
			object y = r.e.Current;
			if (y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine) r.waitFor = (Coroutine)y;
			else if (y is IEnumerator) r.waitFor = AddCoroutine((IEnumerator)y);
		}

		static void StepRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.frame == Time.frameCount || (r.waitFor != null && !r.waitFor.done) || Time.time < r.until - 1e-5f) continue;
				r.waitFor = null;
				r.until = 0;
				Advance(r);
			}
		}

		internal static void DoDestroy(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Component k in g.comps.ToArray()) if (!(k is Transform)) Gone(k);
				foreach (Transform t in g.transform.children.ToArray()) DoDestroy(t.gameObject);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				g.transform.destroyed = true;
				objects.Remove(g);
			}
			else if (c is Transform) { Debug.LogError("Can't destroy Transform component of " + c.name); return; }
			else if (c != null) { Gone(c); c.go.comps.Remove(c); }
			o.destroyed = true;
		}

		static void Gone(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken && c is Behaviour && ((Behaviour)c).enabled && c.go.activeInHierarchy) Messages.Call(c, "OnDisable");
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.destroyed = true;
		}

		public static void Reset()
		{
			for (int i = 0; i < 5 && objects.Count > 0; i++)
				foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DoDestroy(g);
			objects.Clear();
			pendingDestroy.Clear();
			routines.Clear();
			Time.frameCount = 0;
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
			Input.buttons = new Input.Pad<string>();
			Input.keys = new Input.Pad<KeyCode>();
			Input.mouse = new Input.Pad<int>();
			Input.axes.Clear();
			Application.platform = RuntimePlatform.WindowsEditor;
			Application.systemLanguage = SystemLanguage.English;
			Screen.width = 960;
			Screen.height = 640;
			Graphics.calls.Clear();
			Shader.found.Clear();
			Prefabs.cache.Clear();
			Errors.Clear();
			if (OnReset != null) OnReset();
		}
	}
}
