// Stand-in for Unity's GameObject and Transform (host stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Objects hold their components in comps with the Transform first. activeInHierarchy walks up
	/// the parents, and a parentless object still flagged as a template, as Cloner builds them,
	/// counts as inactive until the flag is cleared. Activation changes go through Changed to Wake
	/// or Sleep, which call Awake once and OnEnable or OnDisable through Messages and then recurse
	/// into the children. AddComponent first adds any RequireComponent types that are absent, and
	/// it wakes the new component at once when the object is active. Transform derives world
	/// position, rotation and scale from its parent chain, and on reparenting it recomputes the
	/// local values so the world ones stay put.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool template;
		bool self = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transform = new Transform();
			transform.go = this;
			transform.awoken = true;
			comps.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !template); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Changed(was);
		}
		internal void Changed(bool was)
		{
			bool now = activeInHierarchy;
			if (now && !was) Wake();
			else if (was && !now) Sleep();
		}
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in comps.ToArray())
			{
				if (c.destroyed || c.go != this) continue;
				if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
				if (c is Behaviour && ((Behaviour)c).enabled && c.go == this && activeInHierarchy) Messages.Call(c, "OnEnable");
			}
			foreach (Transform t in transform.children.ToArray()) t.gameObject.Wake();
		}
		void Sleep()
		{
			foreach (Component c in comps.ToArray())
				if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Messages.Call(c, "OnDisable");
			foreach (Transform t in transform.children.ToArray()) if (t.gameObject.activeSelf) t.gameObject.Sleep();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (activeInHierarchy)
			{
				c.awoken = true;
				Messages.Call(c, "Awake");
				if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Messages.Call(c, "OnEnable");
			}
			return c;
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component
		{
			List<T> r = new List<T>();
			foreach (Component c in comps) if (!c.destroyed && c is T) r.Add((T)c);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> r = new List<T>();
			Collect(r, includeInactive);
			return r.ToArray();
		}
		void Collect<T>(List<T> r, bool all) where T : Component
		{
			if (!all && !activeInHierarchy) return;
			r.AddRange(GetComponents<T>());
			foreach (Transform t in transform.children) t.gameObject.Collect(r, all);
		}

		public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { Deliver(m, arg, o, false); }
		public void SendMessageUpwards(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { Deliver(m, arg, o, true); }

		void Deliver(string m, object arg, SendMessageOptions o, bool up)
		{
			List<GameObject> targets = new List<GameObject>();
			for (Transform t = transform; t != null; t = up ? t.parent : null) targets.Add(t.gameObject);
			bool heard = false;
			foreach (GameObject g in targets)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps.ToArray())
					if (!c.destroyed && c.go == g && Messages.Send(c, m, arg, true)) heard = true;
			if (!heard && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + m + " has no receiver! (" + name + ")");
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public sealed class Transform : Component, IEnumerable<Transform>
	{
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return up; }
			set
			{
				if (up == value) return;
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (up != null) up.children.Remove(this);
				up = value;
				if (up != null) up.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = up == null ? Vector3.one : up.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				gameObject.Changed(was);
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return up == null ? this : up.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator<Transform> GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
			{
				Transform f = null;
				foreach (Transform c in t.children) if (c.name == n) { f = c; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 position
		{
			get { return up == null ? localPosition : up.TransformPoint(localPosition); }
			set { localPosition = up == null ? value : up.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}
		public Vector3 lossyScale { get { return up == null ? localScale : Vector3.Scale(up.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
	}
}
