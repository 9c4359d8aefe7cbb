// Stand-in for EB.Localizer: string table per language from Resources/Localization/<Language>.txt.
using System.Collections.Generic;
using System.IO;

namespace EB
{
	public static class Localizer
	{
		static Language _current = Language.English;
		static Dictionary<string, string> _strings;

		static Localizer()
		{
			UnityEngine.Host.OnReset += () => Current = Language.English;
		}

		public static Language Current
		{
			get { return _current; }
			set { _current = value; _strings = null; }
		}

		static Dictionary<string, string> Strings
		{
			get
			{
				if (_strings == null)
				{
					_strings = new Dictionary<string, string>();
					var path = Path.Combine(UnityEngine.Host.ResourcesRoot, "Localization", _current + ".txt");
					if (File.Exists(path))
					{
						foreach (var line in File.ReadAllLines(path))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) _strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
						}
					}
					else
					{
						UnityEngine.Debug.LogWarning("Localizer: no string table at " + path);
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
