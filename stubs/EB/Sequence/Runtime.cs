// Stand-in for EB.Sequence.Runtime: sequence graphs of plain node objects linked by triggers and variables.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EB.Sequence.Runtime
{
	public abstract class Node
	{
		public Sequence Parent { get; internal set; }
		public virtual void Init() { }
		public virtual bool Update() { return false; }
	}

	public abstract class Action : Node
	{
		protected void Activate() { Parent.Keep(this); }
	}

	public abstract class Condition : Node
	{
	}

	public class Event : Node
	{
		[Trigger]
		public Trigger Out = new Trigger();

		public virtual bool CheckActivate(GameObject instigator, object target) { return true; }
	}

	public class Variable : Node
	{
		public static readonly Variable Null = new Variable();
		object _value;
		public event System.Action<Variable> Changed;

		public bool IsNull { get { return this == Null; } }

		public virtual object Value
		{
			get { return _value; }
			set
			{
				if (IsNull || Equals(_value, value)) return;
				_value = value;
				ValueChanged();
			}
		}

		public T GetValue<T>()
		{
			var v = Value;
			if (v == null) return default(T);
			return v is T ? (T)v : (T)System.Convert.ChangeType(v, typeof(T));
		}

		protected void ValueChanged()
		{
			if (Changed != null) Changed(this);
		}

		public virtual void Serialize(BitStream bs) { }
	}

	public class Trigger
	{
		readonly List<KeyValuePair<Node, MethodInfo>> _links = new List<KeyValuePair<Node, MethodInfo>>();

		internal void Add(Node target, MethodInfo entry)
		{
			_links.Add(new KeyValuePair<Node, MethodInfo>(target, entry));
		}

		public void Invoke()
		{
			foreach (var link in _links.ToArray())
			{
				var node = link.Key;
				if (node.Parent.Killed) continue;
				if (link.Value != null) link.Value.Invoke(node, null);
				else if (node is Action || node.Update()) node.Parent.Keep(node);
			}
		}
	}

	public class Sequence
	{
		public string name;
		public readonly List<Node> Nodes = new List<Node>();
		readonly List<Node> _updating = new List<Node>();
		bool _initialised;
		public bool Killed { get; private set; }

		public Sequence(string name) { this.name = name; }

		public T Add<T>(T node) where T : Node
		{
			node.Parent = this;
			Nodes.Add(node);
			return node;
		}

		public void KillSequence()
		{
			Killed = true;
			_updating.Clear();
		}

		public override string ToString() { return "Sequence " + name; }

		internal void Init()
		{
			if (_initialised) return;
			_initialised = true;
			foreach (var n in Nodes.ToArray()) n.Init();
		}

		internal void Keep(Node n)
		{
			if (!_updating.Contains(n)) _updating.Add(n);
		}

		internal void Tick()
		{
			Init();
			foreach (var n in _updating.ToArray())
			{
				if (!Killed && !n.Update()) _updating.Remove(n);
			}
		}
	}
}
