/*
 * Loads the emote names in Awake from the emotes field of the Data/Items JSON and exposes them
 * through a static instance.
 */
using System.Text.Json;
using UnityEngine;

public class EmoteManager : MonoBehaviour
{
	public static EmoteManager Instance { get; private set; }

	public string[] Emotes = new string[0];

	class Data
	{
		public string[] emotes;
	}

	void Awake()
	{
		Instance = this;
		Emotes = JsonSerializer.Deserialize<Data>(Resources.Load<TextAsset>("Data/Items").text, new JsonSerializerOptions { IncludeFields = true }).emotes;
	}
}
