/*
 * Per-scene component that sets itself as the static Instance, seeds the game mode attribute,
 * spawns the local player at a named child spawn point and spawns AI players from prefabs. Lookups
 * by id check the local player before the aiPlayers list. AI ids are the list count plus one, so
 * the first AI gets id 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData : MonoBehaviour
{
	public static LevelData Instance { get; private set; }

	public GameObject playerObject;
	public GameObject playerPrefab;
	public string playerSpawnPoint = "PlayerSpawn";
	public GameAttributes.ModeType mode = GameAttributes.ModeType.SP;
	public Rect bounds = new Rect(-1000f, -400f, 2000f, 1400f);
	public GameObject[] aiPrefabs = new GameObject[0];
	public List<Player> aiPlayers = new List<Player>();

	void Awake()
	{
		Instance = this;
		// An existing Mode entry wins; the inspector value is only a default.
		if (!GameAttributes.Current.ContainsKey("Mode"))
		{
			GameAttributes.Current["Mode"] = (int)mode;
		}
	}

	void Start()
	{
		Transform point = transform.Find(playerSpawnPoint);
		// A player object already assigned in the scene stops spawning, and a missing prefab or
		// spawn point skips it silently.
		if (playerObject == null && playerPrefab != null && point != null)
		{
			playerObject = (GameObject)Instantiate(playerPrefab, point.position, point.rotation);
			playerObject.transform.parent = transform;
		}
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
		Player local = GetPlayer();
		// The local player wins if its id matches; otherwise the first non-null AI with that id is
		// returned, or null.
		return local != null && local.id == id ? local : aiPlayers.Find(p => p != null && p.id == id);
	}

	public bool PlayerIsAI(uint id)
	{
		return aiPlayers.Exists(p => p != null && p.id == id);
	}

	public void SpawnAI(int aiIndex, string spawnPoint, string tutorialId, Vector3 tutorialArrowOffset, float healthPercent)
	{
		Transform point = transform.Find(spawnPoint);
		if (point == null)
		{
			EB.Debug.LogError("LevelData > no spawn point " + spawnPoint);
			return;
		}
		GameObject go = (GameObject)Instantiate(aiPrefabs[aiIndex], point.position, point.rotation);
		Player player = go.GetComponent<Player>();
		// With two AI already in the list, the new one gets id 3.
		player.id = (uint)aiPlayers.Count + 1;
		player.HealthPercent = healthPercent;
		aiPlayers.Add(player);
		AddTutorialArrow(go, tutorialId, tutorialArrowOffset);
	}

	public static void AddTutorialArrow(GameObject target, string tutorialId, Vector3 offset)
	{
		// A null or empty tutorialId adds no arrow; the arrow is parented to the target so it
		// follows it at the local offset.
		if (!string.IsNullOrEmpty(tutorialId))
		{
			GameObject arrow = new GameObject("TutorialArrow");
			arrow.transform.parent = target.transform;
			arrow.transform.localPosition = offset;
			arrow.AddComponent<UITutorialArrow>();
		}
	}
}
