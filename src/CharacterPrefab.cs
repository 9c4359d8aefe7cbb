/*
 * Copies a serialized list of part hashes into a new recipe, taking only as many as both arrays
 * hold; any remaining slots stay 0.
 */
using UnityEngine;

public class CharacterPrefab : MonoBehaviour
{
	public int[] parts = new int[0];

	public CharacterDB.Recipe ToRecipe()
	{
		CharacterDB.Recipe recipe = new CharacterDB.Recipe();
		for (int i = 0; i < parts.Length && i < recipe.parts.Length; i++)
		{
			recipe.parts[i] = parts[i];
		}
		return recipe;
	}
}
