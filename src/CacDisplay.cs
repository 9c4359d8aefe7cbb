/*
 * Builds a character under this object from a recipe: a BoneAnimation root plus one child per part
 * hash that the character database knows. Each child is instanced from its prefab, or made empty
 * when the prefab fails to load. Without a Recipe, the local player's recipe is used. Start spawns
 * only if nothing exists yet, and every respawn destroys the previous character first.
 */
using UnityEngine;

public class CacDisplay : MonoBehaviour
{
	public bool PlayBoredAnimations;
	public bool SwapFace;

	public CharacterDB.Recipe Recipe { get; set; }

	GameObject _character;

	void Start()
	{
		if (_character == null)
		{
			SpawnPlayer();
		}
	}

	public void SpawnPlayer(EB.Action onSpawned = null)
	{
		CharacterDB.Recipe recipe = Recipe ?? CharacterManager.Instance.LocalPlayer.recipe;
		if (_character != null)
		{
			// The old character is detached before Destroy, which takes effect later, so it
			// doesn't linger among this object's children until then.
			_character.transform.parent = null;
			Destroy(_character);
		}
		// The name joins the part hashes, for example "Character 12-40-7".
		_character = new GameObject("Character " + string.Join("-", recipe.parts));
		_character.transform.parent = transform;
		_character.transform.localPosition = Vector3.zero;
		_character.AddComponent<SmoothMoves.BoneAnimation>();
		foreach (int hash in recipe.parts)
		{
			CharacterDB.MetaData part = CharacterDB.GetMetaData(hash);
			if (part != null)
			{
				GameObject prefab = EB.Assets.Load(part.assetPrefabPath) as GameObject;
				GameObject go = prefab != null ? NGUITools.AddChild(_character, prefab) : new GameObject();
				go.name = part.name;
				go.transform.parent = _character.transform;
			}
		}
		if (onSpawned != null)
		{
			onSpawned();
		}
	}
}
