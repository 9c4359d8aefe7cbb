using UnityEngine;

public class CrateManager : MonoBehaviour
{
	public static CrateManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void SequenceSpawnCrate(GameObject prefab, Crate.Type type, string spawnPoint, string tutorialId, Vector3 tutorialArrowOffset)
	{
		throw new System.NotImplementedException();
	}
}
