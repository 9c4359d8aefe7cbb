// Stand-in for SmoothMoves' TextureAtlas: the atlas material and its textures' names, GUIDs and UVs.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class TextureAtlas : Object
	{
		public Material material;
		public List<string> textureNames = new List<string>();
		public List<string> textureGUIDs = new List<string>();
		public List<Rect> uvs = new List<Rect>();

		public string GetTextureGUIDFromName(string name)
		{
			int i = textureNames.IndexOf(name);
			return i < 0 ? "" : textureGUIDs[i];
		}

		public int GetTextureIndex(string guid)
		{
			return textureGUIDs.IndexOf(guid);
		}
	}
}
