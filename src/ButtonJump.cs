/*
 * Sends InputJump to PlayerControlByGUI on press-down and again on click, after OnPlayerReady has
 * found the player, so a press followed by a click jumps twice.
 */
using UnityEngine;
using EB;

public class ButtonJump : MonoBehaviour
{
    private PlayerControlByGUI _playerControl;

	void OnPlayerReady()
	{
        GameObject player = LevelData.Instance.GetPlayerObject();

        if (player != null)
        {
            _playerControl = player.GetComponent<PlayerControlByGUI>();
        }
	}


	void OnPress( bool isDown )
	{
		if( _playerControl == null )
		{
			return;
		}
		
		if( isDown )
		{
			_playerControl.InputJump();
		}
	}
	
	void OnClick()
	{
		if( _playerControl != null )
		{
			_playerControl.InputJump();	
		}
	}
}
