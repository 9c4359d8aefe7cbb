using UnityEngine;

public class CharacterManager : MonoBehaviour
{
	public class Character
	{
		public CharacterDB.Recipe recipe = new CharacterDB.Recipe();
	}

	public static CharacterManager Instance { get; private set; }

	public Character LocalPlayer = new Character();

	void Awake()
	{
		Instance = this;
	}

	public void UpdateLocalCharacter()
	{
		throw new System.NotImplementedException();
	}
}
