// Stand-in for EB.Replication and its ReplicationView: RPCs delivered to this single peer's views.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EB.Replication
{
	public static class Manager
	{
		internal static readonly List<ReplicationView> Views = new List<ReplicationView>();

		public static void RPC(string method, RPCMode mode, object[] args)
		{
			Views.RemoveAll(v => v == null);
			foreach (var v in Views.ToArray()) v.RPC(method, mode, args);
		}
	}
}

public class ReplicationView : MonoBehaviour
{
	void Awake() { EB.Replication.Manager.Views.Add(this); }

	void OnDestroy() { EB.Replication.Manager.Views.Remove(this); }

	public void RPC(string method, RPCMode mode, params object[] args)
	{
		if (mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
		args = args ?? new object[0];
		foreach (var c in GetComponents<MonoBehaviour>())
		{
			foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var ps = m.GetParameters();
				if (m.Name != method || ps.Length != args.Length) continue;
				var call = new object[args.Length];
				for (int i = 0; i < args.Length; ++i)
				{
					var t = ps[i].ParameterType;
					call[i] = args[i] is IConvertible && !t.IsInstanceOfType(args[i]) ? Convert.ChangeType(args[i], t.IsEnum ? Enum.GetUnderlyingType(t) : t) : args[i];
					if (t.IsEnum) call[i] = Enum.ToObject(t, call[i]);
				}
				m.Invoke(c, call);
				break;
			}
		}
	}
}
