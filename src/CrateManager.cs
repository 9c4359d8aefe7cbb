/*
 * Spawns crates at named spawn points found under this object's transform, tags each with a type
 * and tutorial id, and adds a tutorial arrow. An unknown point logs an error and spawns nothing.
 */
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
		Transform point = transform.Find(spawnPoint);
		if (point == null)
		{
			EB.Debug.LogError("CrateManager > no spawn point " + spawnPoint);
			return;
		}
		GameObject go = (GameObject)Instantiate(prefab, point.position, point.rotation);
		// Reuses a Crate already on the prefab, or adds a new one.
		Crate crate = go.GetComponent<Crate>() ?? go.AddComponent<Crate>();
		crate.type = type;
		crate.tutorialId = tutorialId;
		LevelData.AddTutorialArrow(go, tutorialId, tutorialArrowOffset);
	}
}
