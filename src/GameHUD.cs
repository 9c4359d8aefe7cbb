using UnityEngine;

public class GameHUD : MonoBehaviour
{
	public class Settings
	{
		[System.Flags]
		public enum Visibility
		{
			kChat = 1,
			kBoosts = 2
		}

		public Visibility _eVisFlags;
	}

	public static Settings _settings = new Settings();

	public static GameHUD Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void ToggleSubscreen(HUDSubscreenManager.Subscreen subscreen)
	{
		throw new System.NotImplementedException();
	}
}
