using UnityEngine;

public class Crate : MonoBehaviour
{
	public enum Type
	{
		Standard
	}
}
