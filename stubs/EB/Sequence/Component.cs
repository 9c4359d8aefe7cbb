// Stand-in for EB.Sequence.Component: the MonoBehaviour that runs sequences and delivers events to them.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using EB.Sequence.Runtime;

namespace EB.Sequence
{
	public class Component : MonoBehaviour
	{
		static readonly List<Component> Live = new List<Component>();
		public JsonElement Sequences;
		readonly List<Runtime.Sequence> _sequences = new List<Runtime.Sequence>();

		void Awake()
		{
			if (Sequences.ValueKind == JsonValueKind.Array)
				foreach (JsonElement s in Sequences.EnumerateArray()) _sequences.Add(Reader.Read(s, gameObject));
			Live.Add(this);
		}

		void OnDestroy() { Live.Remove(this); }

		void Start()
		{
			foreach (var s in _sequences.ToArray()) s.Init();
		}

		void Update()
		{
			_sequences.RemoveAll(s => s.Killed);
			foreach (var s in _sequences.ToArray()) s.Tick();
		}

		public static void Activate(GameObject instigator, object target, Type eventType)
		{
			Live.RemoveAll(c => c == null);
			foreach (var c in Live.ToArray())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				foreach (var s in c._sequences.ToArray())
				{
					s.Init();
					foreach (var n in s.Nodes.ToArray())
					{
						var e = n as Runtime.Event;
						if (e != null && !s.Killed && eventType.IsInstanceOfType(e) && e.CheckActivate(instigator, target)) e.Out.Invoke();
					}
				}
			}
		}
	}
}
