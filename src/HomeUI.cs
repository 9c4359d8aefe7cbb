using UnityEngine;

public class HomeUI : MonoBehaviour
{
	public enum PageType
	{
		Help,
		Terms,
		Privacy,
	}

	static readonly string[] _pages = { "http://help.example.com/", "http://example.com/terms", "http://example.com/privacy" };

	public static void OpenWebPage(PageType page, bool inGame)
	{
		EB.Debug.Log("HomeUI > OpenWebPage " + _pages[(int)page] + (inGame ? " (in game)" : ""));
	}
}
