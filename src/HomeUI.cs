using UnityEngine;

public class HomeUI : MonoBehaviour
{
	public enum PageType
	{
		Help,
	}

	static readonly string[] _pages = { "http://help.example.com/" };

	public static void OpenWebPage(PageType page, bool inGame)
	{
		EB.Debug.Log("HomeUI > OpenWebPage " + _pages[(int)page] + (inGame ? " (in game)" : ""));
	}
}
