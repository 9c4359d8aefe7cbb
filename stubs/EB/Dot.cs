// Stand-in for EB.Dot: typed reads from Hashtables (server and save data) with defaults.
using System;
using System.Collections;
using System.Globalization;

namespace EB
{
	public static class Dot
	{
		static object Find(string key, Hashtable t)
		{
			return t != null && key != null ? t[key] : null;
		}

		public static int Integer(string key, Hashtable t, int def)
		{
			var v = Find(key, t);
			try { return v == null ? def : Convert.ToInt32(v, CultureInfo.InvariantCulture); }
			catch (FormatException) { return def; }
		}

		public static float Single(string key, Hashtable t, float def)
		{
			var v = Find(key, t);
			try { return v == null ? def : Convert.ToSingle(v, CultureInfo.InvariantCulture); }
			catch (FormatException) { return def; }
		}

		public static bool Bool(string key, Hashtable t, bool def)
		{
			var v = Find(key, t);
			return v is bool ? (bool)v : def;
		}

		public static string String(string key, Hashtable t, string def)
		{
			var v = Find(key, t);
			return v == null ? def : Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		public static Hashtable Object(string key, Hashtable t, Hashtable def)
		{
			return Find(key, t) as Hashtable ?? def;
		}

		public static ArrayList Array(string key, Hashtable t, ArrayList def)
		{
			return Find(key, t) as ArrayList ?? def;
		}
	}
}
