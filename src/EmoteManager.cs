using UnityEngine;

public class EmoteManager : MonoBehaviour
{
	public static EmoteManager Instance { get; private set; }

	public string[] Emotes = new string[0];

	void Awake()
	{
		Instance = this;
	}
}
