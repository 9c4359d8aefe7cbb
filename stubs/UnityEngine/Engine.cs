// Stand-in for Unity's static services (Time, Input, Application, Screen, Random, Debug, GUI, LayerMask, Graphics), enums and attributes (host stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Static engine services, yield types, attributes and enums used by scripts; Host sets Time
	/// and input, and Pad.Frame snapshots the requested states so Up reports a release on the first
	/// frame after it.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal class Pad<K>
		{
			internal readonly Dictionary<K, bool> want = new Dictionary<K, bool>();
			Dictionary<K, bool> now = new Dictionary<K, bool>(), was = new Dictionary<K, bool>();
			internal void Frame() { was = now; now = new Dictionary<K, bool>(want); }
			static bool At(Dictionary<K, bool> d, K k) { bool b; return d.TryGetValue(k, out b) && b; }
			internal bool Get(K k) { return At(now, k); }
			internal bool Up(K k) { return !At(now, k) && At(was, k); }
		}
		internal static Pad<string> buttons = new Pad<string>();
		internal static Pad<KeyCode> keys = new Pad<KeyCode>();
		internal static Pad<int> mouse = new Pad<int>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// Unknown names give 0 here, and false in GetButton, where Unity throws an
		/// ArgumentException for an axis or button that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetButton(string name) { return buttons.Get(name); }
		public static bool GetButtonUp(string name) { return buttons.Up(name); }
		public static bool GetKey(KeyCode k) { return keys.Get(k); }
		public static bool GetKeyUp(KeyCode k) { return keys.Up(k); }
		public static bool GetMouseButton(int b) { return mouse.Get(b); }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Always true here; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public static class Debug
	{
		public static void Log(object m) { Console.WriteLine("[log] " + m); }
		public static void Log(object m, Object context) { Log(m); }
		public static void LogWarning(object m) { Console.WriteLine("[warning] " + m); }
		public static void LogWarning(object m, Object context) { LogWarning(m); }
		public static void LogError(object m) { Host.Errors.Add("" + m); Console.WriteLine("[error] " + m); }
		public static void LogError(object m, Object context) { LogError(m); }
		public static void LogException(Exception e) { LogError(e); }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void Label(Rect position, string text) { }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			// An unknown name gets the next free index here while there are fewer than 32 entries;
			// Unity returns -1.
			if (i < 0 && names.Count < 32) { i = names.Count; names.Add(name); }
			return i;
		}
	}

	public static class Graphics
	{
		public class DrawCall
		{
			public Mesh mesh;
			public Matrix4x4 matrix;
			public Material material;
			public int layer;
			public Camera camera;
		}
		public static readonly List<DrawCall> calls = new List<DrawCall>();
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null)
		{
			calls.Add(new DrawCall { mesh = mesh, matrix = matrix, material = material, layer = layer, camera = camera });
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal Coroutine() { }
	}
	public class AsyncOperation : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum RPCMode { Others = 1, All = 2, AllBuffered = 6 }
	public enum FontStyle { Normal }
	public enum SystemLanguage { English, French, German, Italian, Portuguese, Russian, Spanish, Unknown }
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8 }
	public enum KeyCode
	{
		None = 0, Escape = 27, A = 97, B = 98, I = 105, K = 107, L = 108, O = 111, P = 112, X = 120, Y = 121,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}
}
