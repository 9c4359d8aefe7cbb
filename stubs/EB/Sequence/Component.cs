// Stand-in for EB.Sequence.Component: the MonoBehaviour that runs sequences and delivers events to them.
using System;
using System.Collections.Generic;
using UnityEngine;
using EB.Sequence.Runtime;

namespace EB.Sequence
{
	public class Component : MonoBehaviour
	{
		static readonly List<Component> Live = new List<Component>();
		public List<Runtime.Sequence> Sequences = new List<Runtime.Sequence>();

		void Awake() { Live.Add(this); }

		void OnDestroy() { Live.Remove(this); }

		void Start()
		{
			foreach (var s in Sequences.ToArray()) s.Init();
		}

		void Update()
		{
			Sequences.RemoveAll(s => s.Killed);
			foreach (var s in Sequences.ToArray()) s.Tick();
		}

		public static void Activate(GameObject instigator, object target, Type eventType)
		{
			Live.RemoveAll(c => c == null);
			foreach (var c in Live.ToArray())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				foreach (var s in c.Sequences.ToArray())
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
