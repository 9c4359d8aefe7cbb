/*
 * Shares Resources textures by path and counts the holders of each path. A path is loaded only on
 * its first request, and the callback runs at once with the cached texture. ReleaseTexture lowers
 * the count, never below zero. ClearPool forgets unreferenced entries, or all of them when
 * includeReferenced is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturePoolManager : MonoBehaviour
{
	class Entry
	{
		public Texture2D texture;
		public int refCount;
	}

	public static TexturePoolManager Instance { get; private set; }

	Dictionary<string, Entry> _pool = new Dictionary<string, Entry>();

	void Awake()
	{
		Instance = this;
	}

	public void LoadTexture(string path, MonoBehaviour requester, EB.Action<Texture2D> loaded)
	{
		Entry entry;
		if (!_pool.TryGetValue(path, out entry))
		{
			entry = new Entry();
			// ChangeExtension with null strips the extension, e.g. "UI/icon.png" becomes
			// "UI/icon", as Resources paths leave it out.
			entry.texture = Resources.Load(System.IO.Path.ChangeExtension(path, null), typeof(Texture2D)) as Texture2D;
			if (entry.texture == null)
			{
				EB.Debug.LogWarning("TexturePoolManager > no texture at '{0}' for {1}", path, requester);
			}
			// A failed load is cached as null too, so later requests for that path get null
			// without a retry.
			_pool[path] = entry;
		}
		entry.refCount++;
		loaded(entry.texture);
	}

	public void ReleaseTexture(string path)
	{
		Entry entry;
		if (_pool.TryGetValue(path, out entry) && entry.refCount > 0)
		{
			entry.refCount--;
		}
	}

	public void ClearPool(bool includeReferenced)
	{
		// Keys are gathered first so the dictionary is not modified while it is being enumerated.
		List<string> drop = new List<string>();
		foreach (KeyValuePair<string, Entry> pair in _pool)
		{
			if (includeReferenced || pair.Value.refCount <= 0)
			{
				drop.Add(pair.Key);
			}
		}
		foreach (string path in drop)
		{
			_pool.Remove(path);
		}
	}
}
