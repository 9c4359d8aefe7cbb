// Stand-in for EB.Util: GameObject-tree lookups.
using System.Collections.Generic;
using UnityEngine;

namespace EB
{
	public static class Util
	{
		static void Walk(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			var t = go.transform;
			for (int i = 0; i < t.childCount; ++i)
			{
				Walk(t.GetChild(i).gameObject, all);
			}
		}

		static List<GameObject> Tree(GameObject root)
		{
			var all = new List<GameObject>();
			if (root != null) Walk(root, all);
			return all;
		}

		public static GameObject GetObjectExactMatch(GameObject root, string name)
		{
			return Tree(root).Find(g => g.name == name);
		}

		public static GameObject[] GetObjects(GameObject root, string namePart)
		{
			var all = Tree(root);
			if (all.Count > 0) all.RemoveAt(0);
			return all.FindAll(g => g.name.Contains(namePart)).ToArray();
		}

		public static T FindComponent<T>(GameObject go) where T : Component
		{
			foreach (var g in Tree(go))
			{
				var c = g.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public static T[] FindAllComponents<T>(GameObject go) where T : Component
		{
			var found = new List<T>();
			foreach (var g in Tree(go))
			{
				found.AddRange(g.GetComponents<T>());
			}
			return found.ToArray();
		}

		public static T FindComponentUpwards<T>(GameObject go) where T : Component
		{
			for (var t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				var c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
	}
}
