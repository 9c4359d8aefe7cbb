// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (host stand-in).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's base object: a destroyed object compares equal to null, ids come from a
	/// static counter, Destroy only queues the object with Host, and messages reach methods by name
	/// through reflection.
	/// </summary>
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		/// <summary>
		/// Shows the short type name, unlike Unity, which shows the namespace-qualified name such
		/// as UnityEngine.GameObject.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o == null ? this == null : o is Object && this == (Object)o; }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object o) { if (o != null) Host.pendingDestroy.Add(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object c = Cloner.Clone(original, true);
			Transform t = c is GameObject ? ((GameObject)c).transform : c is Component ? ((Component)c).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			Cloner.Wake(c);
			return c;
		}
		internal virtual Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in Host.objects.ToArray())
				if (g.activeInHierarchy)
				{
					if (type.IsInstanceOfType(g)) r.Add(g);
					foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) r.Add(c);
				}
			return r.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessage(m, arg, o); }
		public void SendMessageUpwards(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(m, arg, o); }

		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Light light { get { return go.light; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		internal bool Live { get { return !destroyed && go != null && go.activeInHierarchy && (!(this is Behaviour) || ((Behaviour)this).enabled); } }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (awoken && go != null && go.activeInHierarchy) Messages.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type t, string name)
		{
			MethodInfo[] r;
			if (cache.TryGetValue((t, name), out r)) return r;
			r = new MethodInfo[0];
			for (Type b = t; b != null && b != typeof(Component) && b != typeof(Object); b = b.BaseType)
			{
				List<MethodInfo> l = new List<MethodInfo>();
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
				if (l.Count > 0) { r = l.ToArray(); break; }
			}
			return cache[(t, name)] = r;
		}

		public static bool Call(Component c, string name) { return Send(c, name, null, false); }

		public static bool Send(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Find(c.GetType(), name))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && hasArg && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				if (p.Length == 0) pick = m;
			}
			if (pick == null) return false;
			try { pick.Invoke(c, pick.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}
