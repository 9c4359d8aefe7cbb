// Stand-in for Unity's Resources: loads prefabs from <Host.ResourcesRoot>/<path>.json (host stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Prefabs.Load(path, null); }
		public static Object Load(string path, Type type) { return Prefabs.Load(path, type); }
		public static T Load<T>(string path) where T : Object { return Prefabs.Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> r = new List<Object>();
			string dir = Path.Combine(Host.ResourcesRoot, path);
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0];
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				Object o = Prefabs.Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type);
				if (o != null) r.Add(o);
			}
			return r.ToArray();
		}
		/// <summary>
		/// Returns a fresh operation and unloads nothing, unlike Unity, which frees unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	static class Prefabs
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> types;
		static int assemblies;

		internal static Object Load(string path, Type type)
		{
			Object a;
			string file = Path.Combine(Host.ResourcesRoot, path + ".json");
			if (type == typeof(TextAsset)) return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
			if (!cache.TryGetValue(path, out a) && File.Exists(file)) a = Read(path, file);
			if (a != null)
			{
				if (type == null || type.IsInstanceOfType(a)) return a;
				if (a is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)a).GetComponent(type);
			}
			if (type == null || type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			// When nothing loaded fits a concrete non-component type, an empty instance named
			// after the path is created and cached per path and type, unlike Unity, which returns
			// null.
			string key = path + ":" + type.FullName;
			if (!cache.TryGetValue(key, out a)) { a = cache[key] = (Object)Activator.CreateInstance(type, true); a.name = Path.GetFileName(path); }
			return a;
		}

		static Object Read(string path, string file)
		{
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
			JsonElement e;
			List<KeyValuePair<object, JsonElement>> fill = new List<KeyValuePair<object, JsonElement>>();
			Object asset;
			GameObject g = null;
			if (root.TryGetProperty("type", out e) && !root.TryGetProperty("components", out e))
			{
				asset = (Object)Activator.CreateInstance(FindType(root.GetProperty("type").GetString()), true);
				asset.name = Path.GetFileName(path);
				fill.Add(new KeyValuePair<object, JsonElement>(asset, root));
			}
			else asset = g = Build(root, null, Path.GetFileName(path), fill);
			cache[path] = asset;
			foreach (KeyValuePair<object, JsonElement> p in fill) Fill(p.Key, p.Value, g);
			return asset;
		}

		static GameObject Build(JsonElement j, Transform parent, string name, List<KeyValuePair<object, JsonElement>> fill)
		{
			JsonElement e;
			GameObject g = new GameObject(j.TryGetProperty("name", out e) ? e.GetString() : name, true);
			if (parent != null) { g.transform.parent = parent; g.transform.localPosition = Vector3.zero; g.transform.localScale = Vector3.one; g.transform.localRotation = Quaternion.identity; }
			if (j.TryGetProperty("active", out e)) g.SetActive(e.GetBoolean());
			if (j.TryGetProperty("tag", out e)) g.tag = e.GetString();
			if (j.TryGetProperty("position", out e)) g.transform.localPosition = (Vector3)Value(e, typeof(Vector3), null);
			if (j.TryGetProperty("scale", out e)) g.transform.localScale = (Vector3)Value(e, typeof(Vector3), null);
			if (j.TryGetProperty("rotation", out e)) g.transform.localRotation = (Quaternion)Value(e, typeof(Quaternion), null);
			if (j.TryGetProperty("components", out e))
				foreach (JsonElement c in e.EnumerateArray())
				{
					Type t = FindType(c.GetProperty("type").GetString());
					Component k = t == typeof(Transform) ? g.transform : g.GetComponent(t);
					if (k == null || fill.Exists(f => f.Key == (object)k)) k = g.AddComponent(t);
					fill.Add(new KeyValuePair<object, JsonElement>(k, c));
				}
			if (j.TryGetProperty("children", out e))
				foreach (JsonElement c in e.EnumerateArray()) Build(c, g.transform, "GameObject", fill);
			return g;
		}

		static Type FindType(string name)
		{
			Type t;
			if (types == null || assemblies != AppDomain.CurrentDomain.GetAssemblies().Length) Scan();
			if (!types.TryGetValue(name, out t))
			{
				try { Assembly.Load("Game"); } catch (Exception) { }
				Scan();
				if (!types.TryGetValue(name, out t)) throw new Exception("Resources: unknown type " + name);
			}
			return t;
		}

		static void Scan()
		{
			types = new Dictionary<string, Type>();
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			assemblies = all.Length;
			foreach (Assembly a in all)
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types; }
				foreach (Type t in ts)
					if (t != null && typeof(Object).IsAssignableFrom(t))
					{
						types[t.FullName] = t;
						if (!types.ContainsKey(t.Name)) types[t.Name] = t;
					}
			}
		}

		static void Fill(object target, JsonElement j, GameObject root)
		{
			foreach (JsonProperty p in j.EnumerateObject())
			{
				if (p.Name == "type" && target is Object) continue;
				MemberInfo m = Member(target.GetType(), p.Name);
				if (m is FieldInfo) ((FieldInfo)m).SetValue(target, Value(p.Value, ((FieldInfo)m).FieldType, root));
				else if (m is PropertyInfo) ((PropertyInfo)m).SetValue(target, Value(p.Value, ((PropertyInfo)m).PropertyType, root));
				else Debug.LogWarning("Resources: " + target.GetType().Name + " has no field " + p.Name);
			}
		}

		static MemberInfo Member(Type t, string name)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, all);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, all);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		internal static object Value(JsonElement v, Type t, GameObject root)
		{
			if (t == typeof(JsonElement)) return v.Clone();
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (t.IsEnum) return Enum.Parse(t, s, true);
				if (s.StartsWith("@") && typeof(Object).IsAssignableFrom(t)) return Load(s.Substring(1), t);
				if (s.StartsWith("#") && typeof(Object).IsAssignableFrom(t))
				{
					Transform x = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
					if (x == null) { Debug.LogWarning("Resources: no object " + s + " in " + root.name); return null; }
					return t.IsAssignableFrom(typeof(GameObject)) ? (object)x.gameObject : x.gameObject.GetComponent(t);
				}
				return t == typeof(string) || t == typeof(object) ? s : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			}
			if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
			if (v.ValueKind == JsonValueKind.Number)
				return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) : Convert.ChangeType(v.GetDouble(), t == typeof(object) ? typeof(double) : t, CultureInfo.InvariantCulture);
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t, true);
				Fill(o, v, root);
				return o;
			}
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Value(e, et, root));
				if (!t.IsArray) return l;
				Array a = Array.CreateInstance(et, l.Count);
				l.CopyTo(a, 0);
				return a;
			}
			List<float> f = new List<float>();
			foreach (JsonElement e in v.EnumerateArray()) f.Add(e.GetSingle());
			while (f.Count < 4) f.Add(f.Count == 3 && (t == typeof(Color) || t == typeof(Color32)) ? (t == typeof(Color) ? 1 : 255) : 0);
			if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
			if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
			if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
			if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f[3]);
			if (t == typeof(Color32)) return new Color32((byte)f[0], (byte)f[1], (byte)f[2], (byte)f[3]);
			if (t == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
			if (t == typeof(Quaternion)) return v.GetArrayLength() == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
			throw new Exception("Resources: cannot read " + v + " as " + t.Name);
		}
	}
}
