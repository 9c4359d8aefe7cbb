/*
 * HUD root. On Start, it shows or hides the child named after each visibility flag minus its
 * leading letter (kChat becomes Chat), following the shared static settings. Each frame it checks
 * the level's player object. When a different one appears, it sends OnPlayerReady to this object
 * and its active descendants, once per player object.
 */
using UnityEngine;

public class GameHUD : MonoBehaviour
{
	public class Settings
	{
		[System.Flags]
		public enum Visibility
		{
			/// <summary>
			/// The flags are powers of two, so they combine as bits in _eVisFlags.
			/// </summary>
			kChat = 1,
			kBoosts = 2
		}

		public Visibility _eVisFlags = Visibility.kChat | Visibility.kBoosts;
	}

	public static Settings _settings = new Settings();

	public static GameHUD Instance { get; private set; }

	GameObject _readyPlayer;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		foreach (Settings.Visibility flag in System.Enum.GetValues(typeof(Settings.Visibility)))
		{
			GameObject part = EB.Util.GetObjectExactMatch(gameObject, flag.ToString().Substring(1));
			if (part != null)
			{
				part.SetActive((_settings._eVisFlags & flag) != 0);
			}
		}
	}

	void Update()
	{
		GameObject player = LevelData.Instance != null ? LevelData.Instance.GetPlayerObject() : null;
		if (player != null && player != _readyPlayer)
		{
			_readyPlayer = player;
			foreach (Transform t in GetComponentsInChildren<Transform>())
			{
				t.SendMessage("OnPlayerReady", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void ToggleSubscreen(HUDSubscreenManager.Subscreen subscreen)
	{
		EB.Util.FindComponent<HUDSubscreenManager>(gameObject).Toggle(subscreen);
	}
}
