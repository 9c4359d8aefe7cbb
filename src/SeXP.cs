using UnityEngine;

public static class SeXP
{
	public static void CreateAtVP(Vector3 viewportPos, int xp)
	{
		throw new System.NotImplementedException();
	}
}
