/*
 * Owns the local player's character and persists it through the hub's save/load manager under the
 * key "character", registering itself in Awake. Save writes the recipe's part hashes as a list.
 * Load restores each slot from the saved hash, falls back to the category's default part when an
 * entry is missing or unknown, and takes upgrade progress from the profile.
 */
using System.Collections;
using EB.Sparx;
using UnityEngine;

public class CharacterManager : MonoBehaviour, ISaveLoadInterface
{
	public class Character
	{
		public CharacterDB.Recipe recipe = new CharacterDB.Recipe();
	}

	public static CharacterManager Instance { get; private set; }

	public Character LocalPlayer = new Character();

	public string Key
	{
		get { return "character"; }
	}

	public bool PostLoadSaveRequired
	{
		get { return false; }
	}

	void Awake()
	{
		Instance = this;
		Hub.Instance.SaveLoadManager.Register(this);
	}

	public void UpdateLocalCharacter()
	{
		Hub.Instance.SaveLoadManager.Save(this);
	}

	public IEnumerator Save(Id userId, Hashtable data)
	{
		data["parts"] = new ArrayList(LocalPlayer.recipe.parts);
		yield break;
	}

	public IEnumerator Load(Id userId, Hashtable data)
	{
		ArrayList saved = EB.Dot.Array("parts", data, new ArrayList());
		CharacterDB.Recipe recipe = LocalPlayer.recipe;
		for (int i = 0; i < recipe.parts.Length; i++)
		{
			// Convert.ToInt32 accepts whatever numeric type the stored value has.
			CharacterDB.MetaData part = i < saved.Count ? CharacterDB.GetMetaData(System.Convert.ToInt32(saved[i])) : null;
			part = part ?? CharacterDB.GetDefaultPart(i);
			recipe.SetPart(part, Profile.Instance.GetPartUpgradeProgress(part.hash));
		}
		yield break;
	}

	public IEnumerator PostLoad(Id userId)
	{
		yield break;
	}
}
