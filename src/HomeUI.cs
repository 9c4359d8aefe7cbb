/*
 * Logs which web page was requested and whether the request came from in game; nothing is opened.
 */
using UnityEngine;

public class HomeUI : MonoBehaviour
{
	public enum PageType
	{
		Help,
	}

	public static void OpenWebPage(PageType page, bool inGame)
	{
		EB.Debug.Log("HomeUI > OpenWebPage " + page + (inGame ? " (in game)" : ""));
	}
}
