// Stand-in for the EB framework's core helpers (delegates, logging, safe values, time, keys, options, version).
using System;
using System.Collections.Generic;

namespace EB
{
	public delegate void Action();
	public delegate void Action<T>(T a);
	public delegate void Action<T1, T2>(T1 a, T2 b);

	public enum Language { English, French, Italian, German, Spanish, Portuguese, Russian }

	public static class Debug
	{
		static string Text(object msg, object[] args)
		{
			return args != null && args.Length > 0 ? string.Format(msg + "", args) : msg + "";
		}
		public static void Log(object msg, params object[] args) { UnityEngine.Debug.Log(Text(msg, args)); }
		public static void Log(object msg, UnityEngine.Object context) { UnityEngine.Debug.Log(msg, context); }
		public static void LogWarning(object msg, params object[] args) { UnityEngine.Debug.LogWarning(Text(msg, args)); }
		public static void LogError(object msg, params object[] args) { UnityEngine.Debug.LogError(Text(msg, args)); }
		public static void LogError(object msg, UnityEngine.Object context) { UnityEngine.Debug.LogError(msg, context); }
	}

	public struct SafeInt
	{
		static readonly Random Keys = new Random();
		readonly int _masked, _key;
		SafeInt(int value) { _key = Keys.Next(1, int.MaxValue); _masked = value ^ _key; }
		public static implicit operator SafeInt(int value) { return new SafeInt(value); }
		public static implicit operator int(SafeInt s) { return s._masked ^ s._key; }
		public override string ToString() { return ((int)this).ToString(); }
	}

	public struct SafeBool
	{
		SafeInt _value;
		public static implicit operator SafeBool(bool b) { return new SafeBool { _value = b ? 1 : 0 }; }
		public static implicit operator bool(SafeBool s) { return s._value != 0; }
		public override string ToString() { return ((bool)this).ToString(); }
	}

	public static class SafeAction
	{
		public static Action Wrap(UnityEngine.Object owner, Action cb)
		{
			return () => { if (owner != null) cb(); };
		}
		public static Action<string> Wrap(UnityEngine.Object owner, Action<string> cb)
		{
			return Wrap<string>(owner, cb);
		}
		public static Action<T> Wrap<T>(UnityEngine.Object owner, Action<T> cb)
		{
			return a => { if (owner != null) cb(a); };
		}
	}

	public static class Time
	{
		static readonly int _start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		public static int Now { get { return _start + (int)UnityEngine.Time.realtimeSinceStartup; } }
	}

	public static class StringUtil
	{
		public static string SafeKey(string s)
		{
			var c = (s ?? "").Trim().ToLowerInvariant().ToCharArray();
			for (int i = 0; i < c.Length; ++i)
			{
				if (!char.IsLetterOrDigit(c[i])) c[i] = '_';
			}
			return new string(c);
		}
	}

	public static class Version
	{
		static readonly string[] Codes = { "en", "fr", "it", "de", "es", "pt", "ru" };
		public static string GetLanguageCode() { return Codes[(int)Localizer.Current]; }
	}

	public static class Options
	{
		static readonly Dictionary<string, int> Values = new Dictionary<string, int>();
		public static int sound { get { return GetOption("sound", 1); } set { SetOption("sound", value); } }
		public static int GetOption(string name, int defaultValue)
		{
			int v;
			return Values.TryGetValue(name, out v) ? v : defaultValue;
		}
		public static void SetOption(string name, int value) { Values[name] = value; }
	}

	public class BitStream
	{
		readonly List<byte> _data;
		int _pos;
		public readonly bool isReading;
		public BitStream(bool isReading, byte[] data = null)
		{
			this.isReading = isReading;
			_data = new List<byte>(data ?? new byte[0]);
		}
		public byte[] ToArray() { return _data.ToArray(); }
		public void Serialize(ref uint value)
		{
			if (isReading)
			{
				value = BitConverter.ToUInt32(_data.GetRange(_pos, 4).ToArray(), 0);
				_pos += 4;
			}
			else
			{
				_data.AddRange(BitConverter.GetBytes(value));
			}
		}
	}
}

namespace EB.Collections
{
	public class Stack<T> : System.Collections.Generic.Stack<T>
	{
	}
}
