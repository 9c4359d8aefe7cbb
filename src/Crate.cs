/*
 * Stores a crate's type and the tutorial id given when it is spawned.
 */
using UnityEngine;

public class Crate : MonoBehaviour
{
	public enum Type
	{
		Standard
	}

	public Type type;
	public string tutorialId;
}
