// Stand-in for Unity's assets and built-in components: Material, Shader, Texture, Mesh, Font, Camera, Light, ParticleSystem, Renderer, Collider (host stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Shader.Find here makes and caches a shader for any name, so it never gives null; Unity's
	/// Shader.Find returns null for an unknown shader.
	/// </summary>
	public class Shader : Object
	{
		internal static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}
		internal override Object Copy() { return new Material(this); }

		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetTextureOffset(string prop, Vector2 v) { offsets[prop] = v; }
		public Vector2 GetTextureOffset(string prop) { Vector2 v; return offsets.TryGetValue(prop, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string prop, Vector2 v) { scales[prop] = v; }
		public Vector2 GetTextureScale(string prop) { Vector2 v; return scales.TryGetValue(prop, out v) ? v : new Vector2(1, 1); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public struct CharacterInfo
	{
		public int size;
		public Rect uv, vert;
		public bool flipped;
	}

	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();
		public FontTextureRebuildCallback textureRebuildCallback;
		public Material material = new Material();

		/// <summary>
		/// Every character counts as present, and GetCharacterInfo always succeeds with made-up
		/// metrics (size 20 gives width 10, whitespace 0); Unity's versions report characters that
		/// the font or its texture lacks.
		/// </summary>
		public bool HasCharacter(char c) { return true; }
		public bool GetCharacterInfo(char c, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			info = new CharacterInfo { size = size, vert = new Rect(0, 0, char.IsWhiteSpace(c) ? 0 : size * 0.5f, -size) };
			return true;
		}
		public void RequestCharactersInTexture(string text, int size = 0, FontStyle style = FontStyle.Normal) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get
			{
				// Unity needs the MainCamera tag and otherwise gives null; this also takes a
				// camera of that name, and failing both it takes the first enabled camera.
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.gameObject.tag == "MainCamera" || c.name == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 l = new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		int count;
		float born;
		public float startLifetime = 5;
		public int particleCount
		{
			get { return Time.time - born < startLifetime ? count : 0; }
			set { count = value; born = Time.time; }
		}
		void Awake() { born = Time.time; }
		public bool IsAlive(bool withChildren = true)
		{
			if (!withChildren) return particleCount > 0;
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p.particleCount > 0) return true;
			return false;
		}
	}

	public class Renderer : Component
	{
		Material own;
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material
		{
			get
			{
				if (own == null && sharedMaterial != null) { own = new Material(sharedMaterial); own.name = sharedMaterial.name + " (Instance)"; sharedMaterial = own; }
				return own;
			}
			set { own = sharedMaterial = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
