// Stand-in for EB.Assets: Resources-style loading.
using System;
using UnityEngine;

namespace EB
{
	public static class Assets
	{
		public static UnityEngine.Object Load(string path)
		{
			return Resources.Load(path);
		}

		public static T Load<T>(string path, bool unused) where T : UnityEngine.Object
		{
			return Resources.Load(path, typeof(T)) as T;
		}

		public static UnityEngine.Object[] LoadAll(string path, Type type)
		{
			return Resources.LoadAll(path, type);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return Resources.UnloadUnusedAssets();
		}
	}
}
