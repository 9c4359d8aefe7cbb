/*
 * Static helpers that build default game and player attribute tables and a flat quad mesh.
 */
using System.Collections;
using UnityEngine;

public static class Misc
{
	public static Hashtable CreateDefaultAttributes()
	{
		Hashtable attributes = new Hashtable();
		attributes["Mode"] = (int)GameAttributes.ModeType.MP;
		attributes["GameMode"] = (int)GameAttributes.GameModeType.DeathMatch;
		return attributes;
	}

	public static Hashtable CreatePlayerAttributes()
	{
		Hashtable attributes = new Hashtable();
		attributes["level"] = Profile.Instance.Level;
		return attributes;
	}

	public static Mesh MakeQuadMesh(float x0, float y0, float x1, float y1)
	{
		Mesh mesh = new Mesh();
		// Vertices run bottom-left, top-left, top-right, bottom-right when y0 is below y1 and x0
		// is left of x1; each UV maps its vertex to the matching texture corner.
		mesh.vertices = new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		// Two triangles, 0-1-2 and 0-2-3, share the diagonal from corner 0 to corner 2.
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		return mesh;
	}
}
