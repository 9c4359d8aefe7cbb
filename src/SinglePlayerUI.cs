/*
 * Flips a static user-input flag shared by all instances and logs the new state.
 */
using UnityEngine;

public class SinglePlayerUI : MonoBehaviour
{
	static bool _userInputEnabled = true;

	public static void UserInputToggle()
	{
		_userInputEnabled = !_userInputEnabled;
		EB.Debug.Log("SinglePlayerUI > user input " + (_userInputEnabled ? "on" : "off"));
	}
}
