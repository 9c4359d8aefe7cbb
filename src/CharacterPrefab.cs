using UnityEngine;

public class CharacterPrefab : MonoBehaviour
{
	public CharacterDB.Recipe ToRecipe()
	{
		throw new System.NotImplementedException();
	}
}
