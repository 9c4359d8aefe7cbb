// Stand-in for EB.Localizer: string table per language from Resources/Localization/<Language>.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace EB
{
	public static class Localizer
	{
		static Language? _set;
		static Language _loaded;
		static Dictionary<string, string> _strings;

		static Localizer()
		{
			UnityEngine.Host.OnReset += () => _set = null;
		}

		public static Language Current
		{
			get
			{
				Language system;
				return _set ?? (Enum.TryParse(UnityEngine.Application.systemLanguage.ToString(), out system) ? system : Language.English);
			}
			set { _set = value; }
		}

		static Dictionary<string, string> Strings
		{
			get
			{
				if (_strings == null || _loaded != Current)
				{
					_loaded = Current;
					_strings = new Dictionary<string, string>();
					var path = Path.Combine(UnityEngine.Host.ResourcesRoot, "Localization", _loaded + ".txt");
					if (!File.Exists(path))
					{
						UnityEngine.Debug.LogWarning("Localizer: no string table at " + path + ", using English");
						path = Path.Combine(UnityEngine.Host.ResourcesRoot, "Localization", "English.txt");
					}
					foreach (var line in File.ReadAllLines(path))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) _strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
					}
				}
				return _strings;
			}
		}

		public static string GetString(string id)
		{
			string s;
			return id != null && Strings.TryGetValue(id, out s) ? s : id;
		}

		public static string Format(string id, params object[] args)
		{
			return string.Format(GetString(id), args);
		}
	}
}
