// Stand-in for EB.Sequence's saved sequences: builds a sequence's nodes, links and variables from its prefab data.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace EB.Sequence.Runtime
{
	static class Reader
	{
		static Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal static Sequence Read(JsonElement j, GameObject root)
		{
			JsonElement e;
			Sequence s = new Sequence(j.TryGetProperty("name", out e) ? e.GetString() : string.Empty);
			Dictionary<string, Node> nodes = new Dictionary<string, Node>();
			if (!j.TryGetProperty("nodes", out e)) return s;
			foreach (JsonProperty p in e.EnumerateObject())
			{
				JsonElement type;
				if (!p.Value.TryGetProperty("type", out type)) throw new Exception(s + ": node " + p.Name + " has no type");
				nodes[p.Name] = s.Add((Node)Activator.CreateInstance(NodeType(type.GetString(), s)));
			}
			foreach (JsonProperty p in e.EnumerateObject())
				foreach (JsonProperty m in p.Value.EnumerateObject())
					if (m.Name != "type") Set(s, nodes, p.Name, m, root);
			return s;
		}

		static void Set(Sequence s, Dictionary<string, Node> nodes, string id, JsonProperty m, GameObject root)
		{
			Node node = nodes[id];
			Type t = node.GetType();
			FieldInfo f = t.GetField(m.Name);
			if (m.Name == "Value" && node is Variable)
			{
				MenuItemAttribute menu = t.GetCustomAttribute<MenuItemAttribute>();
				((Variable)node).Value = Prefabs.Value(m.Value, menu != null && menu.VariableType != null ? menu.VariableType : typeof(object), root);
			}
			else if (f != null && f.IsDefined(typeof(PropertyAttribute)))
			{
				f.SetValue(node, Prefabs.Value(m.Value, f.FieldType, root));
			}
			else if (f != null && f.IsDefined(typeof(TriggerAttribute)))
			{
				foreach (string link in Ids(m.Value))
				{
					string[] to = link.Split('.');
					Node target = Find(s, nodes, to[0]);
					MethodInfo entry = to.Length > 1 ? target.GetType().GetMethod(to[1]) : null;
					if (to.Length > 1 && (entry == null || !entry.IsDefined(typeof(EntryAttribute)))) throw new Exception(s + ": " + target.GetType().Name + " has no entry " + to[1]);
					if (entry == null && !(target is Action || target is Condition)) throw new Exception(s + ": " + id + "." + m.Name + " needs an entry of " + to[0]);
					((Trigger)f.GetValue(node)).Add(target, entry);
				}
			}
			else if (f != null && f.IsDefined(typeof(VariableAttribute)))
			{
				List<Variable> vars = new List<Variable>();
				foreach (string v in Ids(m.Value))
				{
					Variable variable = Find(s, nodes, v) as Variable;
					if (variable == null) throw new Exception(s + ": " + v + " is not a variable");
					vars.Add(variable);
				}
				f.SetValue(node, f.FieldType.IsArray ? (object)vars.ToArray() : vars[0]);
			}
			else throw new Exception(s + ": " + t.Name + " has no property, trigger or variable " + m.Name);
		}

		static Node Find(Sequence s, Dictionary<string, Node> nodes, string id)
		{
			Node n;
			if (!nodes.TryGetValue(id, out n)) throw new Exception(s + ": no node " + id);
			return n;
		}

		static List<string> Ids(JsonElement v)
		{
			List<string> ids = new List<string>();
			if (v.ValueKind == JsonValueKind.String) ids.Add(v.GetString());
			else foreach (JsonElement e in v.EnumerateArray()) ids.Add(e.GetString());
			return ids;
		}

		static Type NodeType(string name, Sequence s)
		{
			Type t;
			if (_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types; }
				foreach (Type x in ts)
					if (x != null && !x.IsAbstract && typeof(Node).IsAssignableFrom(x))
					{
						_types[x.FullName] = x;
						if (!_types.ContainsKey(x.Name)) _types[x.Name] = x;
					}
			}
			if (!_types.TryGetValue(name, out t)) throw new Exception(s + ": unknown node class " + name);
			return t;
		}
	}
}
