using UnityEngine;

public class LevelData : MonoBehaviour
{
	public static LevelData Instance { get; private set; }

	public GameObject playerObject;

	void Awake()
	{
		Instance = this;
	}

	public GameObject GetPlayerObject()
	{
		return playerObject;
	}

	public Player GetPlayer()
	{
		return playerObject != null ? playerObject.GetComponent<Player>() : null;
	}

	public Player GetPlayer(uint id)
	{
		throw new System.NotImplementedException();
	}

	public bool PlayerIsAI(uint id)
	{
		throw new System.NotImplementedException();
	}

	public void SpawnAI(int aiIndex, string spawnPoint, string tutorialId, Vector3 tutorialArrowOffset, float healthPercent)
	{
		throw new System.NotImplementedException();
	}
}
