// Stand-in for Unity's Object.Instantiate: deep copy of a GameObject tree with its components' fields (host stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Clone first builds the copied tree as inactive templates whose blank components are mapped
	/// from the originals. It then copies the fields, remapping references into the tree, and wakes
	/// the root unless asked to sleep.
	/// </summary>
	static class Cloner
	{
		internal static Object Clone(Object o, bool sleep = false)
		{
			if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (g == null) { Object c = o.Copy(); c.name = o.name + "(Clone)"; return c; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject copy = Tree(g, null, map, made);
			copy.name = g.name + "(Clone)";
			foreach (Component k in made) CopyFields(k, map[k], map);
			foreach (object v in map.Values) if (v is GameObject) ((GameObject)v).template = false;
			if (!sleep) copy.Wake();
			return (Object)map[o];
		}

		internal static void Wake(Object c) { (c as GameObject ?? ((Component)c).gameObject).Wake(); }

		static GameObject Tree(GameObject g, GameObject parent, Dictionary<object, object> map, List<Component> made)
		{
			GameObject n = new GameObject(g.name, true) { tag = g.tag };
			n.SetActive(g.activeSelf);
			if (parent != null) n.transform.parent = parent.transform;
			Transform s = g.transform, d = n.transform;
			d.localPosition = s.localPosition;
			d.localRotation = s.localRotation;
			d.localScale = s.localScale;
			map[g] = n;
			map[s] = d;
			foreach (Component c in g.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = n;
				n.comps.Add(k);
				map[c] = k;
				made.Add(c);
			}
			foreach (Transform t in s.children) Tree(t.gameObject, n, map, made);
			return n;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Copies all non-delegate instance fields, private ones included, while Unity's
			// Instantiate copies only serialized fields.
			for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			return v;
		}
	}
}
