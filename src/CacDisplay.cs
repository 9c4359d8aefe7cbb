using UnityEngine;

public class CacDisplay : MonoBehaviour
{
	public bool PlayBoredAnimations;
	public bool SwapFace;

	public CharacterDB.Recipe Recipe { get; set; }

	public void SpawnPlayer(EB.Action onSpawned = null)
	{
		throw new System.NotImplementedException();
	}
}
