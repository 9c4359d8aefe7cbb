/*
 * Resets the shared host before and after every test, and xUnit runs these tests one at a time.
 * Each reset also restores empty game attributes. Helpers find child objects and start the game.
 */
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : System.IDisposable
{
	static HostTest()
	{
		Host.OnReset += () => GameAttributes.Current = new System.Collections.Hashtable();
	}

	protected HostTest()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
	}

	protected static GameObject At(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		return t != null ? t.gameObject : null;
	}

	protected static Setup StartGame()
	{
		Setup setup = new GameObject("Setup").AddComponent<Setup>();
		// Steps up to 100 frames until Setup reports the game started, then 5 more frames whether
		// or not it did.
		for (int i = 0; i < 100 && !setup._gameStarted; i++)
		{
			Host.Step();
		}
		Host.Step(5);
		return setup;
	}
}
